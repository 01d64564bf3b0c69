using Xunit;

public class Sanity
{
    [Fact]
    public void Builds() { Assert.True(true); }
}
