namespace MobileTAv4.Services
{
    /// <summary>
    /// Who is looking at a request flow: its owner (MyLeave: the user's own leave, the same mode),
    /// a manager, HR admin, or an actor (approver) of the flow.
    /// </summary>
    public enum FlowAccessMode
    {
        Owner,
        Manager,
        AdminHR,
        Actor,
        MyLeave = Owner
    }

    /// <summary>
    /// Request status codes as the server sends them (EmployeeHistoryViewModel.Status); the
    /// numbers follow FlowActivityTypes (submitted 1, approved 2, rejected 3, cancelled 4).
    /// </summary>
    public static class FlowRequestStatus
    {
        public const int Waiting = 1;
        public const int Success = 2;
        public const int Reject = 3;
        public const int Cancel = 4;
    }
}
