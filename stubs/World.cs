// Stand-in for the game and its .NET script API: a small world in memory with a game clock, on which
// a script runs for real. What has no other effect here keeps its value and prints one line.
using System;
using System.Collections.Generic;

namespace GTA
{
	public static class World
	{
		public static List<Entity> Entities = new List<Entity>();
		public static Player Player;
		// game time in ms
		public static int Time;

		/// <summary>
		/// A new, empty world at time 0 with the player standing at playerPosition.
		/// </summary>
		public static void Start(Vector3 playerPosition)
		{
			Entities.Clear();
			Time = 0;
			Player = new Player();
			Player.Character = new Ped(new Model("player"), playerPosition);
		}

		public static Vehicle CreateVehicle(Model model, Vector3 position)
		{
			return new Vehicle(model, position);
		}

		public static Object CreateObject(Model model, Vector3 position)
		{
			return new Object(model, position);
		}

		public static Vehicle[] GetVehicles(Vector3 position, float radius)
		{
			List<Vehicle> found = new List<Vehicle>();
			foreach (Entity entity in Entities)
			{
				if (entity is Vehicle && entity.Position.DistanceTo(position) <= radius)
					found.Add((Vehicle)entity);
			}
			return found.ToArray();
		}

		public static void ExtinguishFire(Vector3 position, float radius)
		{
			foreach (Vehicle vehicle in GetVehicles(position, radius))
			{
				if (vehicle.isOnFire)
					Log(vehicle + ": fire out");
				vehicle.isOnFire = false;
			}
		}

		// this world has no streets
		public static Vector3 GetNextPositionOnStreet(Vector3 position)
		{
			return position;
		}

		// lets ms of game time pass at once: drivers and peds on foot move meanwhile
		internal static void Pass(int ms)
		{
			Time += ms;
			foreach (Entity entity in Entities.ToArray())
			{
				if (entity is Ped)
					((Ped)entity).Task.Move(ms / 1000F);
			}
		}

		internal static void Log(string text)
		{
			Console.WriteLine("{0,7:0.0} s  {1}", Time / 1000.0, text);
		}
	}

	public class Player
	{
		public Ped Character;
	}

	public static class Game
	{
		static bool pathNodes;

		public static bool LoadAllPathNodes
		{
			get { return pathNodes; }
			set { pathNodes = value; World.Log("path nodes " + (value ? "loaded" : "unloaded")); }
		}
	}

	public class Script
	{
		public int Interval { get; set; }
		public event EventHandler Tick;

		public Player Player
		{
			get { return World.Player; }
		}

		public static bool Exists(Entity entity)
		{
			return entity != null && World.Entities.Contains(entity);
		}

		// a position exists once it is set
		public static bool Exists(Vector3 position)
		{
			return position.X != 0 || position.Y != 0 || position.Z != 0;
		}

		public void Wait(int ms)
		{
			World.Pass(ms);
		}

		/// <summary>
		/// The host's tick: lets Interval pass, then raises Tick.
		/// </summary>
		public void RaiseTick()
		{
			World.Pass(Interval);
			if (Tick != null)
				Tick(this, EventArgs.Empty);
		}
	}

	public struct Vector3
	{
		static Random random = new Random();
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		// a point distance away in a random direction on the ground
		public Vector3 Around(float distance)
		{
			double angle = random.NextDouble() * 2 * Math.PI;
			return new Vector3(X + distance * (float)Math.Cos(angle), Y + distance * (float)Math.Sin(angle), Z);
		}

		public float DistanceTo(Vector3 other)
		{
			float dx = other.X - X;
			float dy = other.Y - Y;
			float dz = other.Z - Z;
			return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}

		public override string ToString()
		{
			return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", X, Y, Z);
		}
	}

	public class Model
	{
		public string Name;

		public Model(string name)
		{
			Name = name;
		}

		public static implicit operator Model(string name)
		{
			return new Model(name);
		}
	}

	public class AnimationSet
	{
		public string Name;

		public AnimationSet(string name)
		{
			Name = name;
		}
	}

	[Flags]
	public enum AnimationFlags
	{
		Unknown09 = 1 << 9,
		Unknown11 = 1 << 11,
		Unknown12 = 1 << 12
	}

	public enum VehicleSeat
	{
		Driver,
		RightFront,
		LeftRear,
		RightRear
	}

	public enum RelationshipGroup
	{
		None,
		Fireman
	}

	public enum Bone
	{
		PH_R_Hand
	}
}

namespace GTA.Native
{
	public static class Function
	{
		public static void Call(string name, params object[] arguments)
		{
			if (name == "SET_CHAR_PROP_INDEX")
				((Ped)arguments[0]).PropIndex = (int)arguments[2];
			if (name == "CLEAR_ALL_CHAR_PROPS")
				((Ped)arguments[0]).PropIndex = null;
			World.Log(name + "(" + string.Join(", ", arguments) + ")");
		}
	}
}
