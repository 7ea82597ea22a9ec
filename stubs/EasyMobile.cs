// Plain stand-in for EasyMobile's native share sheet: prints what would be shared.
using System;

namespace EasyMobile
{
    public static class MobileNativeShare
    {
        public static void ShareImage(string imagePath, string message, string subject = "")
        {
            Console.WriteLine("[share] " + imagePath + " | " + message);
        }
    }
}
