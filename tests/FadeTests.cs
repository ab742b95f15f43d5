/*
 * Checks that a fade-in ends at alpha 1 and a fade-out at 0, each then turning its own component
 * off, and that enabling a fade again restarts it.
 */
using Xunit;

public class FadeTests : Run
{
    [Fact]
    public void FadesReachTheirEndAndTurnThemselvesOff()
    {
        Start();
        Do("frames 40");
        Assert.Equal(1f, Alpha("PageTutorialMenu"));
        Assert.False(Get<FadeInPanel>("PageTutorialMenu").enabled);
        Do("tap ButtonSocial", "frames 40", "tap ButtonSocial", "frames 40");
        Assert.Equal(0f, Alpha("PageSocialButtons"));
        Assert.False(Get<FadeOutPanel>("PageSocialButtons").enabled);
    }

    [Fact]
    public void FadeEnabledAgainStartsOver()
    {
        Start();
        Do("tap ButtonSocial", "frames 40");
        Assert.Equal(1f, Alpha("PageSocialButtons"));
        Get<FadeInPanel>("PageSocialButtons").enabled = false;
        Get<FadeInPanel>("PageSocialButtons").enabled = true;
        Do("frames 1");
        // One frame after re-enabling, alpha sits just above zero, so the fade began again from 0
        // instead of staying at 1.
        Assert.InRange(Alpha("PageSocialButtons"), 0.01f, 0.1f);
    }
}
