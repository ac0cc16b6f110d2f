using System;
using System.Collections.Generic;

namespace FakturaData
{
    /// <summary>
    /// Zapis odrzucony, bo encja zgłasza błędy walidacji (IDataErrorInfo). Bledy: komunikaty pól.
    /// </summary>
    public class FakturaValidationException : Exception
    {
        public FakturaValidationException(IReadOnlyList<string> bledy)
            : base(string.Join(Environment.NewLine, bledy))
        {
            Bledy = bledy;
        }

        public IReadOnlyList<string> Bledy { get; }
    }
}
