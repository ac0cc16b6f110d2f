// Stand-in for the DevExpress bar code symbologies (DevExpress.XtraPrinting.BarCode), written from
// the calls in Desktop2; not DevExpress's code. A symbology only holds its settings; no bar code
// is drawn.
namespace DevExpress.XtraPrinting.BarCode
{
    public enum QRCodeCompactionMode
    {
        AlphaNumeric,
        Numeric,
        Byte
    }

    public enum QRCodeErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }

    public enum QRCodeVersion
    {
        AutoVersion = 0
    }

    public abstract class BarCodeGeneratorBase
    {
    }

    public class QRCodeGenerator : BarCodeGeneratorBase
    {
        public QRCodeCompactionMode CompactionMode { get; set; } = QRCodeCompactionMode.AlphaNumeric;
        public QRCodeErrorCorrectionLevel ErrorCorrectionLevel { get; set; } = QRCodeErrorCorrectionLevel.M;
        public QRCodeVersion Version { get; set; } = QRCodeVersion.AutoVersion;
    }

    public class EAN13Generator : BarCodeGeneratorBase
    {
    }
}
