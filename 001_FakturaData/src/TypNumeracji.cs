using System;
using System.Collections.Generic;

namespace FakturaData
{
    public class TypNumeracji
    {
        public TypNumeracji()
        {
            Numeracje = new HashSet<Numeracja>();
        }

        public int TypNumeracjiID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Wzorzec numeru dokumentu.
        /// </summary>
        public string Format { get; set; }
        public bool isShortYear { get; set; }
        public virtual ICollection<Numeracja> Numeracje { get; set; }
    }
}
