// Stand-in for the maker's NetPowerTools.Web library: a WebClient that also reads file: addresses
// with a query, as the Qiniu stand-in's download addresses are.
using System;
using System.Net;

namespace NetPowerTools.Web
{
    public class HttpWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            if (address.IsFile)
            {
                address = new Uri(address.OriginalString.Split('?')[0]);
            }
            return base.GetWebRequest(address);
        }
    }
}
