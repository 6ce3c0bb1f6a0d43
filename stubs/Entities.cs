// Stand-in for the game: the peds, vehicles and objects of its world in memory, their seats, orders
// and movement. What has no other effect here keeps its value and prints one line.
namespace GTA
{
	public class Entity
	{
		static int count;
		Vector3 position;
		int id = ++count;
		public Model Model;

		public Entity(Model model, Vector3 position)
		{
			Model = model;
			this.position = position;
			World.Entities.Add(this);
			World.Log(this + " created at " + position);
		}

		public virtual Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

		// nothing here removes what the script releases
		public void NoLongerNeeded()
		{
		}

		public void Delete()
		{
			if (World.Entities.Remove(this))
				World.Log(this + " deleted");
		}

		public override string ToString()
		{
			return Model.Name + "#" + id;
		}
	}

	public class Vehicle : Entity
	{
		bool siren;

		public Vehicle(Model model, Vector3 position) : base(model, position)
		{
		}

		public bool isOnFire { get; set; }
		public bool isDriveable { get; set; } = true;
		public bool isUpsideDown { get; set; }
		public float Heading { get; set; }
		public bool AllowSirenWithoutDriver { get; set; }

		public bool SirenActive
		{
			get { return siren; }
			set { siren = value; World.Log(this + ": siren " + (value ? "on" : "off")); }
		}

		public void SoundHorn(int duration)
		{
			World.Log(this + ": horn for " + duration + " ms");
		}

		/// <summary>
		/// Adds the offset along the world axes and ignores Heading, unlike the game, which turns
		/// the offset with the vehicle. A ped put out by GetOut therefore always lands 2 along +X.
		/// </summary>
		public Vector3 GetOffset(Vector3 offset)
		{
			return new Vector3(Position.X + offset.X, Position.Y + offset.Y, Position.Z + offset.Z);
		}

		public Ped CreatePedOnSeat(VehicleSeat seat)
		{
			return CreatePedOnSeat(seat, new Model("default"), RelationshipGroup.None);
		}

		public Ped CreatePedOnSeat(VehicleSeat seat, Model model, RelationshipGroup group)
		{
			Ped ped = new Ped(model, Position);
			ped.RelationshipGroup = group;
			ped.WarpIntoVehicle(this, seat);
			return ped;
		}

		public Ped GetPedOnSeat(VehicleSeat seat)
		{
			foreach (Entity entity in World.Entities)
			{
				Ped ped = entity as Ped;
				if (ped != null && ped.isInVehicle(this) && ped.seat == seat)
					return ped;
			}
			return null;
		}
	}

	public class Ped : Entity
	{
		internal Vehicle vehicle;
		internal VehicleSeat seat;
		public PedTasks Task;
		public PedAnimation Animation;
		public RelationshipGroup RelationshipGroup;
		public int? PropIndex;

		public Ped(Model model, Vector3 position) : base(model, position)
		{
			Task = new PedTasks(this);
			Animation = new PedAnimation(this);
		}

		public bool isDead { get; set; }
		public bool BlockPermanentEvents { get; set; }

		public bool isAliveAndWell
		{
			get { return !isDead; }
		}

		// nothing knocks a ped down here
		public bool isGettingUp
		{
			get { return false; }
		}

		// a sitting ped moves with its vehicle
		public override Vector3 Position
		{
			get { return vehicle != null ? vehicle.Position : base.Position; }
		}

		public bool isInVehicle(Vehicle vehicle)
		{
			return vehicle != null && this.vehicle == vehicle;
		}

		public bool isSittingInVehicle(Vehicle vehicle)
		{
			return isInVehicle(vehicle);
		}

		// whoever sits on that seat is put out beside the vehicle
		public void WarpIntoVehicle(Vehicle vehicle, VehicleSeat seat)
		{
			Ped occupant = vehicle.GetPedOnSeat(seat);
			if (occupant != null && occupant != this)
				occupant.GetOut();
			this.vehicle = vehicle;
			this.seat = seat;
			World.Log(this + " sits on " + seat + " of " + vehicle);
		}

		internal void GetOut()
		{
			if (vehicle == null)
				return;
			base.Position = vehicle.GetOffset(new Vector3(2F, 0F, 0F));
			World.Log(this + " gets out of " + vehicle);
			vehicle = null;
		}

		/// <summary>
		/// Only logs the fire flag. The other flags are ignored and nothing makes the ped proof,
		/// unlike the game.
		/// </summary>
		public void MakeProofTo(bool bullets, bool fire, bool explosions, bool collisions, bool melee)
		{
			World.Log(this + ": proof to fire " + fire);
		}

		public void SetPathfinding(bool first, bool second, bool third)
		{
			World.Log(this + ": pathfinding " + first + ", " + second + ", " + third);
		}

		public void SayAmbientSpeech(string phrase)
		{
			World.Log(this + " says " + phrase);
		}
	}

	/// <summary>
	/// A ped's one order at a time: drive its vehicle, or go on foot, straight to a target.
	/// </summary>
	public class PedTasks
	{
		Ped ped;
		Vector3 target;
		float speed;
		bool drive;
		bool busy;

		public PedTasks(Ped ped)
		{
			this.ped = ped;
		}

		public bool AlwaysKeepTask { get; set; }

		public void ClearAll()
		{
			busy = false;
		}

		public void GoTo(Vector3 position, bool ignorePaths = false)
		{
			OnFoot(position, 1.5F, "walks");
		}

		public void RunTo(Vector3 position)
		{
			OnFoot(position, 5F, "runs");
		}

		public void DriveTo(Vector3 position, float speed, bool obeyTraffic, bool drivePath)
		{
			Order(position, speed, true);
			World.Log(ped + " drives to " + position + " at " + speed);
		}

		public void LeaveVehicle(Vehicle vehicle, bool closeDoor)
		{
			if (ped.isInVehicle(vehicle))
				ped.GetOut();
		}

		public void EnterVehicle(Vehicle vehicle, VehicleSeat seat)
		{
			ped.WarpIntoVehicle(vehicle, seat);
		}

		public void TurnTo(Vector3 position)
		{
			World.Log(ped + " turns to " + position);
		}

		void OnFoot(Vector3 position, float pace, string how)
		{
			ped.GetOut();
			Order(position, pace, false);
			World.Log(ped + " " + how + " to " + position);
		}

		void Order(Vector3 position, float speed, bool drive)
		{
			target = position;
			this.speed = speed;
			this.drive = drive;
			busy = true;
		}

		// moves the ped, or the vehicle it drives, seconds further toward its target
		internal void Move(float seconds)
		{
			Entity mover = ped;
			if (drive)
				mover = ped.seat == VehicleSeat.Driver ? ped.vehicle : null;
			if (!busy || ped.isDead || mover == null || (drive && !ped.vehicle.isDriveable))
				return;

			Vector3 from = mover.Position;
			float left = from.DistanceTo(target);
			float step = speed * seconds;
			if (step < left)
			{
				float f = step / left;
				mover.Position = new Vector3(from.X + (target.X - from.X) * f, from.Y + (target.Y - from.Y) * f, from.Z + (target.Z - from.Z) * f);
				return;
			}
			mover.Position = target;
			busy = false;
			World.Log(mover + " arrives at " + target);
		}
	}

	public class PedAnimation
	{
		Ped ped;

		public PedAnimation(Ped ped)
		{
			this.ped = ped;
		}

		public void Play(AnimationSet set, string name, float speed, AnimationFlags flags)
		{
			World.Log(ped + " plays " + set.Name + "/" + name);
		}
	}

	public class Object : Entity
	{
		bool visible = true;

		public Object(Model model, Vector3 position) : base(model, position)
		{
		}

		public bool Collision { get; set; }

		public bool Visible
		{
			get { return visible; }
			set { visible = value; World.Log(this + (value ? " shown" : " hidden")); }
		}

		/// <summary>
		/// Only logs. The object keeps its own position and does not move with the vehicle, unlike
		/// an attached object in the game.
		/// </summary>
		public void AttachToVehicle(Vehicle vehicle, Vector3 offset, Vector3 rotation)
		{
			World.Log(this + " attached to " + vehicle + ", turned " + rotation.Z.ToString("0.0"));
		}

		public void AttachToPed(Ped ped, Bone bone, Vector3 offset, Vector3 rotation)
		{
			World.Log(this + " attached to " + ped + " at " + bone);
		}

		public void Detach()
		{
			World.Log(this + " detached");
		}
	}
}
