/*
 * Returns the current local date and time, read fresh on every access.
 */
using System;

namespace Desktop2.ViewModels
{
    public class CurrentDateValueProvider
    {
        public DateTime CurrentDateTime
        {
            get { return DateTime.Now; }
        }
    }
}
