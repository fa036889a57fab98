using System;
using System.Net;
using System.Net.Sockets;
using MelmeRia;
using Newtonsoft.Json;
using Xunit;

public class WebServiceTests
{
    // WebService reads MELMERIA_BASE_URL once, so the stand-in is started before it is first used.
    static WebServiceTests()
    {
        // Port 0 makes the system pick an unused port; stopping the probe frees that port for
        // SerialService's HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string baseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        SerialService.Start(baseUrl);
        Environment.SetEnvironmentVariable("MELMERIA_BASE_URL", baseUrl);
    }

    [Fact]
    public void DeserializeResponseReadsFlatRepliesOnly()
    {
        Assert.Equal("M-200", WebService.DeserializeResponse("{\"Model\":\"M-200\"}")["Model"]);
        // ThrowsAny also accepts subclasses of JsonException, such as a reader error on the nested
        // object.
        Assert.ThrowsAny<JsonException>(() => WebService.DeserializeResponse("{\"Model\":{\"Name\":\"M\"}}"));
    }

    [Fact]
    public void QueryReturnsTheField()
    {
        Assert.Equal("Ann Lee", WebService.Query("AB123", "Owner"));
        Assert.Equal("M-310", WebService.Query("CD456", "Model"));
    }

    [Fact]
    public void QueryReturnsTheWholeReplyWhenTheFieldIsAbsent()
    {
        // The reply comes back as raw JSON, so it is parsed again to confirm it is the AB123
        // record.
        Assert.Equal("M-200", WebService.DeserializeResponse(WebService.Query("AB123", "Colour"))["Model"]);
    }

    [Fact]
    public void QueryReturnsMinusOneForAnUnknownSerial()
    {
        Assert.Equal("-1", WebService.Query("ZZ999", "Model"));
    }
}
