using Xunit;

namespace Songbook.Phone.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void Starts()
        {
            var phone = new PhoneHost.Phone();
            Assert.Contains("Select player", phone.Start());
        }
    }
}
