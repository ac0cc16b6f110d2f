/*
 * Holds one calendar appointment with subject, description, start and end times and an all-day
 * flag, optionally tied to a Kotrahent through the nullable KotrahentID.
 */
using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Appointment
    {
        public int ID { get; set; }
        public int? KotrahentID { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
    }
}
