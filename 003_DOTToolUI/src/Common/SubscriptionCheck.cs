namespace GalriDor.Common.Subscription
{
    public static class SubscriptionCheck
    {
        public const string _logFile_ChangeParam = "RenumberParameter";
        public const string _eventName = "Renumber Parameter";
    }
}
