// Stand-in for the POS for .NET types and the fiscal register's UPOS driver, with a plain register
// behind it: only the members that rch.Multidrivers uses. The register acknowledges a command (a line
// that starts with '=') by echoing it, answers "ES" to anything else and nothing to an empty line.
using System;
using System.Net;

namespace Microsoft.PointOfService
{
    public struct DirectIOData
    {
        public object Object { get; set; }
    }

    public class DirectIOEventArgs : EventArgs
    {
        public object Object { get; set; }
    }

    public class StatusUpdateEventArgs : EventArgs
    {
        public int Status { get; set; }
    }

    public class DeviceErrorEventArgs : EventArgs
    {
        public int ErrorCode { get; set; }
        public int ErrorCodeExtended { get; set; }
    }

    public delegate void DirectIOEventHandler(object sender, DirectIOEventArgs e);
    public delegate void StatusUpdateEventHandler(object sender, StatusUpdateEventArgs e);
    public delegate void DeviceErrorEventHandler(object sender, DeviceErrorEventArgs e);
}

namespace Microsoft.PointOfService.RCHGROUP.UPOS
{
    public class MULTIFiscalPrinter
    {
        public enum CurrentECRModels { Epson_IGLOBE, Epson_ISWING, Epson_FLEA, Epson_GLOBE, Epson_TILL, SAM4S_ONDA, SAM4S_SPOT, CustomOverlook, Ithaca_PRINTF }

        public delegate void TimeOUTEventHandler(string message);
        public delegate void LANSocketEventHandler(string message);

#pragma warning disable 67 // the plain register raises no events
        public event DirectIOEventHandler DirectIOEvent;
        public event StatusUpdateEventHandler StatusUpdateEvent;
        public event DeviceErrorEventHandler ErrorEvent;
        public event TimeOUTEventHandler TimeOutEvent;
        public event LANSocketEventHandler LANSocketEvent;
#pragma warning restore 67

        public CurrentECRModels ECRModels { get; set; }
        public bool IsLAN { get; set; }
        public bool IsServer { get; set; }
        public bool USBComMode { get; set; }
        public string ECRPortCOM { get; set; }
        public int WiFiTimeOut { get; set; }

        public void OpenIP(string ip, string port)
        {
            // The address and port are only parsed and no connection is opened, so an empty
            // address throws FormatException here and an unparsable port throws from int.Parse,
            // while any address that parses, reachable or not, passes.
            IPAddress.Parse(ip);
            int.Parse(port);
        }

        public void OpenListen(string port)
        {
            int.Parse(port);
        }

        public void Open()
        {
            if (!USBComMode && string.IsNullOrEmpty(ECRPortCOM))
                throw new InvalidOperationException("no serial port given");
        }

        public DirectIOData DirectIO(int command, int data, string obj)
        {
            string reply = obj.StartsWith("=") ? obj : (obj.Length == 0 ? "" : "ES");
            return new DirectIOData { Object = reply };
        }

        public void Close()
        {
        }
    }
}
