// Plain stand-in for the OneSignal push service: the start-up calls, which do nothing here.
public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public class Builder
    {
        public Builder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }
        public void EndInit() { }
    }

    public static Builder StartInit(string appId, string googleProjectNumber) { return new Builder(); }
}
