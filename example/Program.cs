// Starts the game and reads commands from standard input, one a line (see README.md). With --offline the
// local web responder is not started, so the game's connection check fails and it stays signed out, and no
// rewarded ad is ready.
using System;
using System.Linq;

public static class Program
{
	public static int Main(string[] args)
	{
		Responder.UseThisMachine();
		Heyzap.HZIncentivizedAd.Offline = args.Contains("--offline");
		if (!Heyzap.HZIncentivizedAd.Offline)
		{
			Responder.Start();
		}
		Host host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!host.Run(line))
			{
				Console.WriteLine("the game quit");
				break;
			}
		}
		return 0;
	}
}
