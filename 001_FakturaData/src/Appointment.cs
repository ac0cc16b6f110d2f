using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class Appointment
    {
        public int ID { get; set; }
        public int? KotrahentID { get; set; }
        public virtual Kotrahent Kotrahent { get; set; }
    }
}
