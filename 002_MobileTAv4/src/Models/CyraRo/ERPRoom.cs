/*
 * Room record with code, name and an optional organisation id.
 */
namespace MobileTAv4.Models.CyraRo
{
    public class ERPRoom
    {
        public int Id { get; set; }
        public string RoomCode { get; set; }
        public string RoomName { get; set; }
        public int? OrganizationId { get; set; }

        /// <summary>
        /// Code and name joined by a space, with a null part shown as empty.
        /// </summary>
        public string ShowRoomDisplay { get 
            {
                return $"{RoomCode} {RoomName}";
            } 
        }
    }
}
