/*
 * Shapes the result of a face detection call. A success flag, message, status and error text wrap
 * a FaceData, which nests the face id, its bounding rectangle and a tree of attribute objects. No
 * attributes are used, so Newtonsoft.Json binds JSON keys to these properties by name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MobileTAv4.Models
{
    /// <summary>
    /// Outer wrapper: Success and the text fields report the outcome, and FaceData holds the nested
    /// face record, staying null if nothing was bound to it.
    /// </summary>
    public class FaceDetectResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string DetectStatus { get; set; }
        public string ErrorContent { get; set; }
        public FaceData FaceData { get; set; }
    }
    
    /// <summary>
    /// Integer box given by its top-left corner plus its width and height.
    /// </summary>
    public class FaceRectangle
    {
        public int top { get; set; }
        public int left { get; set; }
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>
    /// Three head rotation angles as doubles.
    /// </summary>
    public class HeadPose
    {
        public double pitch { get; set; }
        public double roll { get; set; }
        public double yaw { get; set; }
    }

    public class FacialHair
    {
        public double moustache { get; set; }
        public double beard { get; set; }
        public double sideburns { get; set; }
    }

    /// <summary>
    /// One double score for each named emotion.
    /// </summary>
    public class Emotion
    {
        public double anger { get; set; }
        public double contempt { get; set; }
        public double disgust { get; set; }
        public double fear { get; set; }
        public double happiness { get; set; }
        public double neutral { get; set; }
        public double sadness { get; set; }
        public double surprise { get; set; }
    }

    /// <summary>
    /// Blur, Exposure and Noise each pair a text level with a numeric value.
    /// </summary>
    public class Blur
    {
        public string blurLevel { get; set; }
        public double value { get; set; }
    }

    public class Exposure
    {
        public string exposureLevel { get; set; }
        public double value { get; set; }
    }

    public class Noise
    {
        public string noiseLevel { get; set; }
        public double value { get; set; }
    }

    public class Makeup
    {
        public bool eyeMakeup { get; set; }
        public bool lipMakeup { get; set; }
    }

    public class Occlusion
    {
        public bool foreheadOccluded { get; set; }
        public bool eyeOccluded { get; set; }
        public bool mouthOccluded { get; set; }
    }

    public class HairColor
    {
        public string color { get; set; }
        public double confidence { get; set; }
    }

    /// <summary>
    /// hairColor lists colour names with a confidence each; it stays null if the JSON omits it.
    /// </summary>
    public class Hair
    {
        public double bald { get; set; }
        public bool invisible { get; set; }
        public List<HairColor> hairColor { get; set; }
    }

    public class FaceAttributes
    {
        public double smile { get; set; }
        public HeadPose headPose { get; set; }
        public string gender { get; set; }
        public double age { get; set; }
        public FacialHair facialHair { get; set; }
        public string glasses { get; set; }
        public Emotion emotion { get; set; }
        public Blur blur { get; set; }
        public Exposure exposure { get; set; }
        public Noise noise { get; set; }
        public Makeup makeup { get; set; }
        /// <summary>
        /// accessories is untyped, so Newtonsoft.Json fills it with JToken objects instead of typed
        /// items.
        /// </summary>
        public List<object> accessories { get; set; }
        public Occlusion occlusion { get; set; }
        public Hair hair { get; set; }
    }

    /// <summary>
    /// Ties the face id to its rectangle and attributes; either nested object is null when the JSON
    /// lacks it.
    /// </summary>
    public class FaceData
    {
        public string faceId { get; set; }
        public FaceRectangle faceRectangle { get; set; }
        public FaceAttributes faceAttributes { get; set; }
    }
}
