/*
 * Looks up serial ports stored by name and hands back a stored port only when its baud rate
 * matches the request.
 */
using System.Collections.Generic;
using System.IO.Ports;
using Cybelor.EvraRen.Diagnostics;
using Cybelor.EvraRen.MVC.Patterns;

namespace Cybelor.PriroDor.Mobile.Common.Model.Proxy
{
    public class SerialPortProxy : EvraRen.MVC.Patterns.Proxy
    {
        public class PortInfo
        {
            public string Name;
            public int Baud;
            public SerialPort Port;
            public int LockingThread;
        }

        /// <summary>
        /// Keyed by port name, so there is one entry per name.
        /// </summary>
        private readonly Dictionary<string, PortInfo> _portList;

        public SerialPortProxy()
        {
            _portList = new Dictionary<string, PortInfo>();
        }

        /// <summary>
        /// Returns null both when no entry has this name and when the entry's baud differs; it
        /// neither opens nor replaces a port.
        /// </summary>
        public SerialPort Create(string portName, int baud)
        {
            // if there's an existing port with the right settings, just return it
            if (_portList.ContainsKey(portName))
            {
                PortInfo pInfo = _portList[portName];
                if (baud == pInfo.Baud)
                    return pInfo.Port;
            }

            return null;
        }
    }
}
