/*
 * Serial-port operations that the fiscal printer code depends on, expressed as an interface so
 * another transport can be supplied. Read and Write take a buffer, offset and count.
 */
using System.IO.Ports;

namespace Desktop2.Integrations.FiscalPrinter {

    public interface ISerialTransport {
        bool IsOpen { get; }
        int BytesToRead { get; }
        void Open(string portName, int baudRate, Handshake handshake, int readTimeout, int writeTimeout);
        void Close();
        void DiscardInBuffer();
        void Write(byte[] buffer, int offset, int count);
        int Read(byte[] buffer, int offset, int count);
    }
}
