using Xunit;

public class FrameworkTests
{
    [Fact]
    public void Builds() { Assert.True(true); }
}
