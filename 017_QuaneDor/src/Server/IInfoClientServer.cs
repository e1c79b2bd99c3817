/*
 * Extends IPool with calls for reading and writing a device configuration as XML, getting and
 * setting demo mode, and looking up a driver GUID by device type and an Int32 number. It also
 * checks access, releases, and asks whether a program UID is running. Four settable delegates sit
 * beside these calls for configuration read, write, access check and GUID lookup; SetRetomConfig
 * defaults its argument to null.
 */
using System;
using System.Xml.Linq;
using RetBase.Threading.PipePool;
using QuaneDor.Info.Base;

namespace QuaneDor.Server
{
    public interface IInfoClientServer : IPool
    {
        Func<XElement> GetRetomConfigXMLFunc { get; set; }
        Action<XElement, Action> SetRetomConfigXMLAction { get; set; }
        Func<IPool, Boolean> SetRetomConfigCheckAccess { get; set; }
        Func<RetomTypeEnum, Int32, String> GetRetomDriverGUIDFunc { get; set; }
        
        XElement GetRetomConfig();

        void SetRetomConfig(XElement config = null);

        Boolean GetDemoMode();

        void SetDemoMode(Boolean value);

        String GetRetomDriverGUID(RetomTypeEnum typer,Int32 RetomSN);

        Boolean CheckAccess();

        void Release();

        Boolean CheckProgrammRun(Int32 programmUID);
    }
}
