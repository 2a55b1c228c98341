/*
 * Holds a face verification outcome wrapping a FaceVerifyResult, plus an error model whose code
 * and message sit under one error object.
 */
using MobileTAv4.Services;
using Newtonsoft.Json;

namespace MobileTAv4.Models
{
    public class FaceVerifyResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string VerifyStatus { get; set; }
        public string ErrorContent { get; set; }
        public FaceVerifyResult FaceVerifyData { get; set; }
    }


    /// <summary>
    /// Matches an error body whose top level is a single error object.
    /// </summary>
    public class ErrorFaceApiModel
    {
        public InnerFaceApiErrorModel error { get; set; }
    }

    public class InnerFaceApiErrorModel
    {
        public string code { get; set; }
        public string message { get; set; }
    }
}
