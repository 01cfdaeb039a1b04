// Stand-in for the host's plug-in interface: the host creates the plug-in, calls Init once, then ProcessRequest for each call.
using System;
using System.Net.Http;

namespace Sympraxis.Utilities.IService
{
    public interface IServicePlugin
    {
        void Init(Sympraxis.Common.ConfigurationManager SourceConfig, string AppKey, Int32 irc, String sErrorMsg);
        HttpResponseMessage ProcessRequest(string MethodType, string EPKey, HttpRequestMessage httpRequest);
    }
}
