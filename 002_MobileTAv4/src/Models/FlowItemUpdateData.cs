/*
 * Models one entry of an approval flow's activity for binding. FlowActionItem raises a change
 * notice from every setter. Whenever ActionCode, MaxApproveLevel or ActionLevel changes, it
 * rebuilds the localized action caption and date caption from all three. Because each of those
 * setters triggers the rebuild, the final captions are the same whatever order the three are
 * assigned in. FlowUpdateArgs carries a message and two role flags.
 */
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.ViewModels;
using System;

namespace MobileTAv4.Models
{
    public class FlowActionItem : BaseViewModel
    {        
        private string _actorId;
        public string ActorId
        {
            get
            {
                return _actorId;
            }
            set
            {
                _actorId = value;
                OnPropertyChanged("ActorId");
            }
        }

        private byte[] _actorImage;
        public byte[] ActorImage
        {
            get
            {
                return _actorImage;
            }
            set
            {
                _actorImage = value;
                OnPropertyChanged("ActorImage");
            }
        }

        private string _actionName;
        public string ActionName
        {
            get
            {
                return _actionName;
            }
            set
            {
                _actionName = value;
                OnPropertyChanged("ActionName");
            }
        }

        private string _actorName;
        public string ActorName
        {
            get
            {
                return _actorName;
            }
            set
            {
                _actorName = value;
                OnPropertyChanged("ActorName");
            }
        }

        private string _actionDateTitle;
        public string ActionDateTitle
        {
            get
            {
                return _actionDateTitle;
            }
            set
            {
                _actionDateTitle = value;
                OnPropertyChanged("ActionDateTitle");
            }
        }

        private string _actionDate;
        public string ActionDate
        {
            get
            {
                return _actionDate;
            }
            set
            {
                _actionDate = value;
                OnPropertyChanged("ActionDate");
            }
        }

        private string _actionRemark;
        public string ActionRemark 
        {
            get
            {
                return _actionRemark;
            }
            set
            {
                _actionRemark = value;
                // HasActionRemark is derived here: a null or empty remark clears it, and it is set
                // before ActionRemark's own notice fires.
                this.HasActionRemark = !string.IsNullOrEmpty(value);
                OnPropertyChanged("ActionRemark");
            }
        }
        private bool _hasActionRemerk;
        public bool HasActionRemark
        {
            get
            {
                return _hasActionRemerk;
            }
            set
            {
                _hasActionRemerk = value;
                OnPropertyChanged("HasActionRemark");
            }
        }

        private int _actionCode;
        public int ActionCode
        {
            get
            {
                return _actionCode;
            }
            set
            {
                _actionCode = value;
                // Captions are rebuilt before the notice, so listeners see captions that match the
                // new code.
                UpdateActionAndDateTitle();
                OnPropertyChanged("ActionCode");
            }
        }

        private int? _maxApproveLevel;
        public int? MaxApproveLevel
        {
            get
            {
                return _maxApproveLevel;
            }
            set
            {
                _maxApproveLevel = value;
                UpdateActionAndDateTitle();
                OnPropertyChanged("MaxApproveLevel");
            }
        }

        private int _actionLevel;
        public int ActionLevel
        {
            get
            {
                return _actionLevel;
            }
            set
            {
                _actionLevel = value;
                UpdateActionAndDateTitle();
                OnPropertyChanged("ActionLevel");
            }
        }

        /// <summary>
        /// Picks the captions from ActionCode; an unknown code gets the generic Action and Date
        /// captions. For approvals with more than one level the step is appended: ActionLevel 2 and
        /// MaxApproveLevel 3 give the ApprovedBy text followed by (2/3). A null MaxApproveLevel, or
        /// a value of 1 or less, leaves the plain caption.
        /// </summary>
        private void UpdateActionAndDateTitle()
        {
            if (ActionCode == (int)FlowActivityTypes.Submit)
            {
                ActionName = Resources.AppResource.RequestBy;
                ActionDateTitle = Resources.AppResource.RequestDate;
            }
            else if (ActionCode == (int)FlowActivityTypes.Reject)
            {
                ActionName = Resources.AppResource.RejectedBy;
                ActionDateTitle = Resources.AppResource.RejectedDate;
            }
            else if (ActionCode == (int)FlowActivityTypes.Approve)
            {
                ActionName = Resources.AppResource.ApprovedBy;
                ActionDateTitle = Resources.AppResource.ApprovedDate;
                if (MaxApproveLevel != null)
                {
                    int maxlevel = MaxApproveLevel.Value;
                    if (maxlevel > 1)
                    {
                        // The += appends to the caption assigned just above, so the suffix never
                        // stacks across repeated rebuilds.
                        ActionName += string.Format(" ({0}/{1})", ActionLevel, MaxApproveLevel.Value);
                    }
                }
            }
            else if (ActionCode == (int)FlowActivityTypes.Cancel)
            {
                ActionName = Resources.AppResource.CancelledBy;
                ActionDateTitle = Resources.AppResource.CancelledDate;
            }
            else
            {
                ActionName = Resources.AppResource.Action;
                ActionDateTitle = Resources.AppResource.Date;
            }
        }
        
    }

    /// <summary>
    /// Plain payload with a message and two role flags.
    /// </summary>
    public class FlowUpdateArgs
    {
        public string Message { get; set; }
        public bool IsOwner { get; set; }
        public bool IsApprover { get; set; }
    }
}
