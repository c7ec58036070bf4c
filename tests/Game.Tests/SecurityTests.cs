/*
 * Plays the BuildSecurity scene on its own with fresh prefs, types the given lines, presses Login
 * and checks the last captured screen and the full output.
 */
using Xunit;

// The build-security login screen: the internal server is never reached and the login server refuses every login.
public class SecurityTests
{
	/// <summary>
	/// The script is a 1.5-second wait, then the typed lines, the Login press, half a second, one
	/// screen and quit. With nothing typed it holds just those five fixed lines. Output is passed
	/// back so tests can check the whole log, not just the returned last screen.
	/// </summary>
	static string LoginScreen(out string output, params string[] typed)
	{
		string[] lines = new string[typed.Length + 5];
		lines[0] = "wait 1.5";
		typed.CopyTo(lines, 1);
		lines[typed.Length + 1] = "press Login";
		lines[typed.Length + 2] = "wait 0.5";
		lines[typed.Length + 3] = "screen";
		lines[typed.Length + 4] = "quit";
		output = Session.PlayScene("BuildSecurity", Session.NewPrefs(), lines);
		string[] screens = Session.Screens(output);
		return screens[screens.Length - 1];
	}

	[Fact]
	public void RefusedLoginKeepsTheSecurityScene()
	{
		// Two typed lines, but only the first shows in brackets on the screen.
		string screen = LoginScreen(out string output, "type tester", "type secret");
		Assert.StartsWith("state: none", screen);
		Assert.Contains("gui: Internal Server Reached? No", screen);
		Assert.Contains("gui: Screen: 1,136x640 (71:40)", screen);
		Assert.Contains("gui: [tester]", screen);
		Assert.Contains("gui: <Login>", screen);
		Assert.Contains("gui: Login Attempt Result: Username doesn't exist", screen);
		Assert.DoesNotContain("Proceeding to the game", output);
	}

	[Fact]
	public void EmptyLoginShowsTheEmptyDetailsLine()
	{
		// Nothing typed, so Login is pressed on empty fields.
		string screen = LoginScreen(out string output);
		Assert.Contains("gui: Login Attempt Result: User details are empty", screen);
		Assert.DoesNotContain("Proceeding to the game", output);
	}
}
