/*
 * A slim employee record for lists: names, position, organizations and a thumbnail. It raises
 * PropertyChanged when the thumbnail is set, so a bound view can refresh once the image arrives
 * later. It can be turned into a partial EmployeeViewDTO.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CloudTAAPIv4.Models
{
    public class EmployeeMinimumViewDTO : INotifyPropertyChanged
    {
        /// <summary>
        /// Joins the parts with single spaces. A null part becomes empty, so id E01, null firstName
        /// and lastName Lee give "E01  Lee", with two spaces.
        /// </summary>
        public string fullName => employeeId + " " + firstName + " " + lastName;
        public string fullLocalName => employeeId + " " + localfirstname + " " + locallastname;
        public string localName => localfirstname + " " + locallastname;

        public string name { get; set; }
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string localfirstname { get; set; }
        public string locallastname { get; set; }
        public string position { get; set; }

        byte[] _thumbnail;
        /// <summary>
        /// Only this property raises PropertyChanged; changes to the other properties notify no
        /// one.
        /// </summary>
        public byte[] thumbnail
        {
            get { return _thumbnail; }
            set
            {
                _thumbnail = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Copies only id, names, position and organizations. The organizations list is assigned by
        /// reference, so both objects share one list.
        /// </summary>
        public EmployeeViewDTO ToEmployeeView()
        {
            return new EmployeeViewDTO()
            {
                id = this.employeeId,
                firstName = this.firstName,
                lastName = this.lastName,
                position = this.position,
                organizations = this.organizations
            };
        }

        public List<EmployeeOrganizationDetail> organizations { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the handler into a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var handle = PropertyChanged;
            if (handle != null)
            {
                handle(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
