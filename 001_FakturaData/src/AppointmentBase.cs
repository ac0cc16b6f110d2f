/*
 * Holds an appointment record with the same text and time fields as Appointment, plus its own key
 * and a separate AppointmentId, but no Kotrahent link.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class AppointmentBase
    {
        public int AppointmentBaseID { get; set; }
        public int AppointmentId { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
    }
}
