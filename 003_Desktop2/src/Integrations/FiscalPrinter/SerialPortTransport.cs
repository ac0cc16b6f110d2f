/*
 * Implements ISerialTransport over a System.IO.Ports.SerialPort fixed to 8 data bits, no parity
 * and one stop bit. Open replaces any open port with a new one, and Write and Read require Open to
 * have been called first.
 */
using System.IO.Ports;

namespace Desktop2.Integrations.FiscalPrinter
{
    /// <summary>
    /// Produkcyjny transport RS-232 - cienki wrapper na System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPortTransport : ISerialTransport
    {
        private SerialPort? _port;

        public bool IsOpen => _port != null && _port.IsOpen;
        public int BytesToRead => (_port == null || !_port.IsOpen) ? 0 : _port.BytesToRead;

        public void Open(string portName, int baudRate, Handshake handshake, int readTimeout, int writeTimeout)
        {
            // Reopening closes the previous port first so it does not keep holding the device.
            if (_port != null && _port.IsOpen)
                _port.Close();

            _port = new SerialPort(portName, baudRate, Parity.None, 8, StopBits.One);
            _port.ReadTimeout = readTimeout;
            _port.WriteTimeout = writeTimeout;
            _port.Handshake = handshake;
            // Timeouts and handshake are set before Open; SerialPort.Open can throw, for example
            // when the port does not exist or is in use.
            _port.Open();
        }

        public void Close()
        {
            try
            {
                // Exceptions from closing are swallowed so Close can be called during cleanup
                // without throwing.
                if (_port != null && _port.IsOpen)
                    _port.Close();
            }
            catch { }
        }

        public void DiscardInBuffer()
        {
            if (_port != null && _port.IsOpen)
                _port.DiscardInBuffer();
        }

        /// <summary>
        /// The null-forgiving operator means Write or Read before Open throws
        /// NullReferenceException; Read honours the ReadTimeout set in Open.
        /// </summary>
        public void Write(byte[] buffer, int offset, int count) => _port!.Write(buffer, offset, count);

        public int Read(byte[] buffer, int offset, int count) => _port!.Read(buffer, offset, count);
    }
}
