using Xunit;

public class SmokeTest : GameTest {
    [Fact]
    public void MainSceneStarts() {
        start("scene_main");
        Assert.Contains("25 MOVES LEFT", type("wait 1"));
    }
}
