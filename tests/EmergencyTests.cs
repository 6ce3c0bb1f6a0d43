using System;
using System.Collections.Generic;
using System.Linq;
using GTA;
using Xunit;

namespace tests
{
	// One class: the stand-in's world is shared, so these run one after another.
	public class EmergencyTests
	{
		/// <summary>
		/// In the default scene fireHall2 is roughly 190 from both the player and the fire, and
		/// fireHall1 is over 2000 away.
		/// </summary>
		static readonly Vector3 fireHall1 = new Vector3(1125.84F, 1728.66F, 10.53F);
		static readonly Vector3 fireHall2 = new Vector3(291.54F, -365.98F, 4.81F);

		emergencyscript.emergency script;
		Vehicle car;

		// the player at 'player' and a burning vehicle at 'fire', then the script as the host creates it
		void Scene(Vector3 player, Vector3 fire)
		{
			World.Start(player);
			car = World.CreateVehicle("car", fire);
			car.isOnFire = true;
			script = new emergencyscript.emergency();
		}

		public EmergencyTests()
		{
			Scene(new Vector3(200F, -200F, 5F), new Vector3(230F, -180F, 5F));
		}

		void Ticks(int count)
		{
			for (int tick = 0; tick < count; tick++)
				script.RaiseTick();
		}

		static List<Vehicle> Trucks()
		{
			return World.Entities.OfType<Vehicle>().Where(v => v.Model.Name == "firetruk").ToList();
		}

		static int Crew()
		{
			// Counts the chief and the firemen, whose model names begin with M_, and leaves out
			// the player's ped, whose model is player.
			return World.Entities.OfType<Ped>().Count(p => p.Model.Name.StartsWith("M_"));
		}

		static Ped Player
		{
			get { return World.Player.Character; }
		}

		[Fact]
		public void FireNearPlayerBringsOneTruckWithChiefAtWheelAndThreeFiremen()
		{
			// RaiseTick lets Interval pass before the script runs, so each tick of Ticks is 5 s of
			// game time.
			Assert.Equal(5000, script.Interval);
			Ticks(1);

			Vehicle truck = Assert.Single(Trucks());
			Ped chief = truck.GetPedOnSeat(VehicleSeat.Driver);
			Assert.Equal("M_M_FIRECHIEF", chief.Model.Name);
			Assert.Equal(RelationshipGroup.Fireman, chief.RelationshipGroup);
			Assert.NotNull(chief.PropIndex);
			foreach (VehicleSeat seat in new[] { VehicleSeat.RightFront, VehicleSeat.LeftRear, VehicleSeat.RightRear })
				Assert.Equal("M_Y_FIREMAN", truck.GetPedOnSeat(seat).Model.Name);
		}

		[Fact]
		public void TruckDrivesToTheFireWithSirenOn()
		{
			Ticks(2);
			Vehicle truck = Trucks()[0];
			Assert.True(truck.SirenActive);

			// the game removes the released truck on its way: the next one gets its drive order too
			truck.Delete();
			Ticks(2);
			truck = Assert.Single(Trucks());
			Assert.True(truck.SirenActive);

			Ticks(1);
			Assert.True(truck.Position.DistanceTo(car.Position) < 25);
		}

		[Fact]
		public void CrewPutsOutTheFireAndGetsBackIn()
		{
			// no hose made yet: the sweep goes on without one
			script.pedAnim();

			Ticks(2);
			// the hose, attached to the truck, is turned toward the fire whichever way the truck faces
			Vehicle truck = Trucks()[0];
			truck.Heading = 30F;
			// Adds the script's aim in degrees to Heading and turns the sum into radians. A vector
			// of length away at that angle must reach the burning car, to one decimal place.
			double turn = (truck.Heading + script.hose_aim()) * Math.PI / 180;
			float away = truck.Position.DistanceTo(car.Position);
			Assert.Equal(car.Position.X - truck.Position.X, away * Math.Cos(turn), 1);
			Assert.Equal(car.Position.Y - truck.Position.Y, away * Math.Sin(turn), 1);

			Ticks(1);

			Assert.False(car.isOnFire);
			Assert.Empty(World.Entities.OfType<GTA.Object>());
			// All four, the chief and the three firemen, are seated again.
			Assert.Equal(4, World.Entities.OfType<Ped>().Count(p => p.isSittingInVehicle(truck)));
		}

		[Fact]
		public void TruckDrivesToNearerHallAndIsDeletedThere()
		{
			// Five ticks add up to 25 s, and the fifth must already bring the truck closer to
			// fireHall2, the nearer hall.
			Ticks(4);
			Vehicle truck = Trucks()[0];
			float before = truck.Position.DistanceTo(fireHall2);

			Ticks(1);
			Assert.True(truck.Position.DistanceTo(fireHall2) < before);

			Ticks(2);
			Assert.Empty(Trucks());
			Assert.Equal(0, Crew());
		}

		[Fact]
		public void PlayerInTheTruckStopsItAndTheChiefWalksOff()
		{
			Ticks(1);
			Vehicle truck = Trucks()[0];
			Ped chief = truck.GetPedOnSeat(VehicleSeat.Driver);
			// two firemen are out too: each walks off, not only the last one told
			Ped[] firemen = { truck.GetPedOnSeat(VehicleSeat.RightFront), truck.GetPedOnSeat(VehicleSeat.LeftRear) };
			foreach (Ped fireman in firemen)
				fireman.Task.LeaveVehicle(truck, true);
			Player.WarpIntoVehicle(truck, VehicleSeat.Driver);
			Vector3 parked = truck.Position;
			float away = chief.Position.DistanceTo(fireHall1);
			float[] firemenAway = firemen.Select(f => f.Position.DistanceTo(fireHall2)).ToArray();

			// Fifteen seconds pass. The truck must stay put with the player at the wheel, and the
			// chief and both firemen on foot must each get more than 10 closer to their hall.
			Ticks(3);
			Assert.True(truck.Position.DistanceTo(parked) < 0.01F);
			Assert.True(chief.Position.DistanceTo(fireHall1) < away - 10);
			for (int n = 0; n < firemen.Length; n++)
				Assert.True(firemen[n].Position.DistanceTo(fireHall2) < firemenAway[n] - 10);
		}

		[Fact]
		public void WreckedTruckAndCrewAreDeleted45sLater()
		{
			Ticks(1);
			Trucks()[0].isUpsideDown = true;
			int time = World.Time;

			Ticks(1);
			// RaiseTick adds only 5000 ms, so the further 45 s must pass inside that same tick, as
			// through Script.Wait.
			Assert.True(World.Time - time >= 5000 + 45000);
			Assert.Empty(Trucks());
			Assert.Equal(0, Crew());
		}

		[Fact]
		public void PlayerDeathDeletesCrewAndTruck()
		{
			Ticks(1);
			Player.isDead = true;

			Ticks(1);
			Assert.Empty(Trucks());
			Assert.Equal(0, Crew());
		}

		[Fact]
		public void NoBurningVehicleWithin100BringsNoTruck()
		{
			// The burning car is 150 from the player, beyond the 100 in the test's name.
			Scene(new Vector3(200F, -200F, 5F), new Vector3(350F, -200F, 5F));
			Ticks(3);
			Assert.Empty(Trucks());
		}

		[Fact]
		public void NoSecondTruckWhileOneExists()
		{
			Ticks(3);
			// The second fire is about 28 from the player.
			World.CreateVehicle("car", new Vector3(180F, -220F, 5F)).isOnFire = true;

			Ticks(1);
			Assert.Single(Trucks());
		}

		[Fact]
		public void DeadChiefGetsANewDriverWhoDrivesOn()
		{
			Ticks(1);
			Vehicle truck = Trucks()[0];
			Ped chief = truck.GetPedOnSeat(VehicleSeat.Driver);
			chief.isDead = true;

			Ticks(2);
			Assert.NotSame(chief, truck.GetPedOnSeat(VehicleSeat.Driver));
			Assert.False(car.isOnFire);
		}

		[Fact]
		public void TruckOver400FromPlayerIsDeleted()
		{
			Ticks(1);
			// Puts the player 1200 from where they stood.
			Player.Position = new Vector3(-1000F, -200F, 5F);

			Ticks(1);
			Assert.Empty(Trucks());
		}

		[Fact]
		public void PlayerNearTheHallKeepsTheTruck()
		{
			// The player stands 10 from fireHall2, with the fire about 32 from the player and 39
			// from the hall. The truck ends near the hall but is kept, because the player is
			// close.
			Scene(new Vector3(301.54F, -365.98F, 4.81F), new Vector3(320F, -340F, 4.81F));
			Ticks(8);

			Vehicle truck = Assert.Single(Trucks());
			Assert.True(truck.Position.DistanceTo(fireHall2) < 20);
		}
	}
}
