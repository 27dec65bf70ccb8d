/*
 * Exposes the current local date and time through a static property.
 */
using System;

namespace Radio2MP3Project
{
    static class GlobalClass
    {
        public static DateTime today
        {
            get
            {
                return DateTime.Now;
            }
        }
    }
}
