/*
 * Enum naming SMTP encryption modes; its default value is Brak, the first member.
 */
using System.Net.Sockets;
using System.Security.Cryptography;
using DevExpress.XtraPrinting;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Forms;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using System.IO.Compression;

using FakturaData;

namespace Desktop2.Helpers
{
    public enum SzyfrowanieSmtp
    {
        Brak,
        Ssl,
        Tls
    }
}
