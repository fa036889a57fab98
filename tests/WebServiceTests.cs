using MelmeRia;
using Newtonsoft.Json;
using Xunit;

public class WebServiceTests
{
    [Fact]
    public void DeserializeResponseReadsFlatRepliesOnly()
    {
        Assert.Equal("M-200", WebService.DeserializeResponse("{\"Model\":\"M-200\"}")["Model"]);
        Assert.ThrowsAny<JsonException>(() => WebService.DeserializeResponse("{\"Model\":{\"Name\":\"M\"}}"));
    }
}
