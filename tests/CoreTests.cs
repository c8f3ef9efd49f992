using Xunit;

namespace Tests
{
    public class CoreTests
    {
        [Fact]
        public void TapOfLookBackVehicleDrawsTheMainMenu()
        {
            var play = new Play("frames 1");
            Assert.Equal("(nothing drawn)\n", play.Run("screen").Replace("> screen\n", ""));
            Assert.Contains("  QF Mod Menu", play.Run("tap 79", "frames 1", "screen"));
        }
    }
}
