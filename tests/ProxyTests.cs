/*
 * Checks that Proxy.GetProxyForUrlUsingPac runs a proxy auto-config script from a file URI and
 * returns its answer for a URL. A missing or failing script must give null and print an error line
 * to the console.
 */
using System;
using System.IO;
using Xunit;

namespace mebatch.Tests
{
    public class ProxyTests
    {
        [Fact]
        public void PacFileNamesTheProxyForMatchingHostsAndDirectForOthers()
        {
            string pac = Path.Combine(Helpers.NewDir(), "proxy.pac");
            // The script covers each branch: a wildcard host match, a plain host name with no
            // dots, a domain that goes DIRECT, and the fallback proxy.
            File.WriteAllText(pac, "function FindProxyForURL(url, host) {\n" +
                "  if (shExpMatch(host, \"*.example.org\") || isPlainHostName(host)) return \"PROXY 127.0.0.1:3128\";\n" +
                "  return dnsDomainIs(host, \".example.net\") ? \"DIRECT\" : \"PROXY 127.0.0.1:8080\";\n}\n");
            string uri = new Uri(pac).AbsoluteUri;
            Assert.Equal("PROXY 127.0.0.1:3128", Proxy.GetProxyForUrlUsingPac("http://www.example.org/a", uri));
            Assert.Equal("PROXY 127.0.0.1:3128", Proxy.GetProxyForUrlUsingPac("http://intranet/", uri));
            Assert.Equal("DIRECT", Proxy.GetProxyForUrlUsingPac("http://www.example.net/", uri));
            Assert.Equal("PROXY 127.0.0.1:8080", Proxy.GetProxyForUrlUsingPac("http://example.com/", uri));
        }

        // A PAC file that isn't there, or whose script fails, gives no proxy and WinHTTP's error.
        [Theory]
        [InlineData(null, "Error: 12167")]
        [InlineData("function FindProxyForURL(url, host) { return nothing(host); }", "Error: 12166")]
        public void PacFileThatCannotBeReadOrRunGivesNoProxy(string script, string error)
        {
            string pac = Path.Combine(Helpers.NewDir(), "proxy.pac");
            if (script != null) File.WriteAllText(pac, script);
            // Console output is captured so the error line can be read, and it is restored in
            // finally so a failed assertion doesn't leave later tests writing into this writer.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { Assert.Null(Proxy.GetProxyForUrlUsingPac("http://www.example.org/", new Uri(pac).AbsoluteUri)); }
            finally { Console.SetOut(console); }
            Assert.Equal(error, output.ToString().Trim());
        }
    }
}
