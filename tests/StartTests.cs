/*
 * Checks the first screen: the menu shows the direct, Facebook and Google Play buttons but no Game
 * Center one. Facebook is initialized and the log holds no exception.
 */
using Facebook.Unity;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheMenuOpensWithTheLoginButtonsOnceTheBackendIsAvailable()
	{
		string screen = host.Screen();

		Assert.Contains("Canvas/MenuUI/OnDirectPlay [button]", screen);
		Assert.Contains("Canvas/MenuUI/OnFacebookLogin [button]", screen);
		Assert.Contains("Canvas/MenuUI/OnGooglePlayLogin [button]", screen);
		Assert.DoesNotContain("OnGameCenterLogin", screen);
		Assert.DoesNotContain("Loading...", screen);
		Assert.True(FB.IsInitialized);
		Assert.DoesNotContain("Exception", Log);
		Assert.DoesNotContain("Failed to Initialize the Facebook SDK", Log);
	}
}
