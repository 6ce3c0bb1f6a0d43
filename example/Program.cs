// The host's part: puts the player at a spot, sets a vehicle on fire near it (x y z from the command
// line), creates the script and ticks it until the fire truck has come and gone.
using System;
using System.Globalization;
using GTA;

namespace example
{
	class Program
	{
		static void Main(string[] args)
		{
			World.Start(new Vector3(200F, -200F, 5F));
			Vector3 firePos = new Vector3(230F, -180F, 5F);
			if (args.Length == 3)
				firePos = new Vector3(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture), float.Parse(args[2], CultureInfo.InvariantCulture));
			World.CreateVehicle("car", firePos).isOnFire = true;

			emergencyscript.emergency script = new emergencyscript.emergency();
			bool came = false;
			for (int tick = 0; tick < 60; tick++)
			{
				script.RaiseTick();
				bool there = World.Entities.Exists(e => e.Model.Name == "firetruk");
				if (came && !there)
				{
					Console.WriteLine("The fire truck has come and gone.");
					return;
				}
				came = came || there;
			}
			Console.WriteLine(came ? "The fire truck is still out." : "No fire truck came.");
		}
	}
}
