/*
 * Runs a fire-truck crew that answers vehicle fires near the player. Every five seconds the tick
 * scans vehicles within 100 units; when one is burning, findFire stores its position and spawns a
 * truck with a driver and three firemen, driveToFire sends it there with the siren on, and
 * putOutFire, once the truck is within 25 units, unloads the crew, shows hose effects and
 * animations, puts the fire out and loads the crew back in. With the fire cleared, the tick sends
 * the truck to the nearer fire hall, and arriveAtHQ or pedcleanup deletes everything. The fields
 * fire, fireDrive and HQdrive persist across ticks; they pick the tick's branch and stop drive
 * orders from being issued again.
 */
using System;
using GTA;
using GTA.Native;

namespace emergencyscript
{
	/// <summary>
	/// The Script base calls emergency_Tick on its Interval; each Wait inside the tick pauses this
	/// script, so long waits delay the next tick.
	/// </summary>
	public class emergency : Script
	{
		/// <summary>
		/// Two return points for the truck. driveToHQ heads for whichever is nearer, while the
		/// tick's walk orders send the driver to fireHall1 and pedWalk sends the others to
		/// fireHall2.
		/// </summary>
		Vector3 fireHall1 = new Vector3(1125.84F, 1728.66F, 10.53F);

		Vector3 fireHall2 = new Vector3(291.54F, -365.98F, 4.81F);

		/// <summary>
		/// Animation sets played in pedAnim: super for the driver, sweep for the first two firemen
		/// and camera for the third.
		/// </summary>
		AnimationSet stop = new AnimationSet("amb@stop_idles");
		AnimationSet super = new AnimationSet("amb@super_idles_a");
		AnimationSet sweep = new AnimationSet("amb@sweep_idles");
		AnimationSet camera = new AnimationSet("amb@tourist_f");

		AnimationFlags animflags = AnimationFlags.Unknown12 | AnimationFlags.Unknown11 | AnimationFlags.Unknown09;

		/// <summary>
		/// Shared by the driver's prop choice and the horn roll; rand.Next(1, 3) returns 1 or 2, so
		/// each choice is even odds.
		/// </summary>
		Random rand = new Random();

		/// <summary>
		/// The single truck and its crew: p is seated as driver and pass to pass3 ride along.
		/// findFire spawns no truck while auto exists, so only one crew is out at a time.
		/// </summary>
		Vehicle auto;
		Vehicle caronfire;
		Ped p;
		Ped pass;
		Ped pass2;
		Ped pass3;
		/// <summary>
		/// Hidden object that carries the hose particle effects; it is deleted and recreated
		/// whenever the jet is re-aimed.
		/// </summary>
		GTA.Object water;
		GTA.Object clipBoard;
		GTA.Object broom;
		GTA.Object broom2;
		GTA.Object cameraTour;
		/// <summary>
		/// Position of the burning vehicle found by findFire; the spawn point, the drive target and
		/// the hose aim all come from it.
		/// </summary>
		Vector3 driveToLoc;
		/// <summary>
		/// True while a fire call is active. findFire sets it from each scanned vehicle, and
		/// putOutFire resets it at the end of the scene.
		/// </summary>
		bool fire;
		/// <summary>
		/// fireDrive and HQdrive record that a drive order to the fire or to a hall has already
		/// been given, so later ticks do not repeat it.
		/// </summary>
		bool fireDrive;
		bool HQdrive;
		/// <summary>
		/// Loop counter for findFire, kept as a field.
		/// </summary>
		int i;

		public emergency()
		{
			this.Interval = 5000;
			this.Tick += new EventHandler(this.emergency_Tick);
		}

		private void emergency_Tick(object sender, EventArgs e)
		{
			// clean up ai upon the player's death
			if (Player.Character.isDead)
			{
				// Waits two seconds, then deletes the crew and truck; HQdrive is reset here
				// because pedcleanup leaves it alone.
				Wait(2000);
				pedcleanup();
				HQdrive = false;
				return;
			}

			// Branch for a truck that is not on a call, returning to base after a fire.
			if (Exists(auto) && !fire)
			{
				Wait(100);
				// Scans first, so a new burning vehicle sets fire again and moves driveToLoc; the
				// next tick then takes the fire branch.
				findFire();

				// If the player takes the truck, the driver walks to fireHall1 and the others walk
				// off; HQdrive is cleared so a later tick can order the return again.
				if (Player.Character.isInVehicle(auto))
				{
					if (Exists(p))
						p.Task.GoTo(fireHall1, false);

					HQdrive = false;
					pedWalk();
					return;
				}

				// Cleared so that a fire found by the scan above gets a fresh order from
				// driveToFire.
				fireDrive = false;

				// cleanup when ai fire truck is destroyed
				if (!auto.isDriveable || auto.isUpsideDown)
				{
					if (Exists(p))
						p.Task.GoTo(fireHall1, false);

					pedWalk();

					if (Exists(water))
					{
						water.NoLongerNeeded();
						water.Delete();
					}

					// The crew get 45 seconds to walk off before they are deleted; the script is
					// blocked for that whole time.
					Wait(45000);

					pedcleanup();
					HQdrive = false;
					return;
				}
				// arriveAtHQ may delete the truck; if driveToHQ runs afterwards it returns at once
				// because auto no longer exists.
				arriveAtHQ();

				// Once the hall drive is ordered, later ticks only wait for arriveAtHQ to end the
				// run.
				if (HQdrive)
					return;

				driveToHQ();
				return;
			}

			if (Exists(auto) && fire)
			{
				// cleanup when player enters ai fire truck during fire call
				if (Player.Character.isInVehicle(auto))
				{
					pedWalk();

					if (Exists(p))
						p.Task.GoTo(fireHall1, false);

					// Cleared so that if the player gets out, a later tick orders the drive to the
					// fire again, warping the driver back in if needed.
					fireDrive = false;
					return;
				}

				// A truck on a fire call has no hall order, so the return trip is ordered afresh
				// after the fire.
				HQdrive = false;

				// cleanup when ai fire truck is destroyed
				if (!auto.isDriveable || auto.isUpsideDown)
				{
					if (Exists(p))
						p.Task.GoTo(fireHall1, false);

					pedWalk();

					if (Exists(water))
					{
						water.NoLongerNeeded();
						water.Delete();
					}

					Wait(45000);

					pedcleanup();
					HQdrive = false;
					return;
				}
				
				// putOutFire acts only within 25 units of the fire and then blocks for the whole
				// scene; farther away it returns at once.
				putOutFire();
				// Sounds the horn for five seconds on about half of the ticks during a call.
				if (rand.Next(1, 3) == 2 && Exists(auto))
				{
					auto.SoundHorn(5000);
				}
				if (fireDrive)
					return;

				driveToFire();
				return;
			}

			// No truck exists, so look for a burning vehicle near the player.
			Wait(100);
			findFire();
		}

		private void createauto()
		{
			Wait(0);

			// spawn fire truck at a nearby node towards a fire
			Vector3 spawnauto = World.GetNextPositionOnStreet(driveToLoc.Around(125));

			auto = World.CreateVehicle(new Model("firetruk"), spawnauto);
			
			if (!Exists(auto))
			{
				return;
			}
			// Released to the game right away, so the truck may be removed on its own; every later
			// use checks Exists(auto) first.
			auto.NoLongerNeeded();
			// A new truck has no drive order yet, even if the game removed the last one on its way.
			fireDrive = false;

			Wait(20);
			// Each crew member is created directly in a seat. If one fails, the rest are skipped
			// and the truck runs with the crew made so far.
			p = auto.CreatePedOnSeat(VehicleSeat.Driver, new Model("M_M_FIRECHIEF"), RelationshipGroup.Fireman);
			if (!Exists(p))
			{
				return;
			}
			
			p.MakeProofTo(false, true, false, false, false);
			p.SetPathfinding(true, true, true);
			  
			// randomly assign the prop variation of either type 1
			if (rand.Next(1, 3) == 1)
				Function.Call("SET_CHAR_PROP_INDEX", p, 0, 0, 0);
			// or type 2
			else
				Function.Call("SET_CHAR_PROP_INDEX", p, 0, 2, 0);

			Wait(20);
			// Firefighter 1
			pass = auto.CreatePedOnSeat(VehicleSeat.RightFront, new Model("M_Y_FIREMAN"), RelationshipGroup.Fireman);
			if (!Exists(pass))
			{
				return;
			}

			pass.MakeProofTo(false, true, false, false, false);
			pass.SetPathfinding(true, true, true);
			
			Function.Call("SET_CHAR_PROP_INDEX", pass, 0, 0, 0);

			Wait(20);

			// Firefighter 2
			pass2 = auto.CreatePedOnSeat(VehicleSeat.LeftRear, new Model("M_Y_FIREMAN"), RelationshipGroup.Fireman);
			if (!Exists(pass2))
			{
				return;
			}

			pass2.MakeProofTo(false, true, false, false, false);
			pass2.SetPathfinding(true, true, true);

			Function.Call("SET_CHAR_PROP_INDEX", pass2, 0, 0, 0);

			Wait(20);

			// Firefighter 3
			pass3 = auto.CreatePedOnSeat(VehicleSeat.RightRear, new Model("M_Y_FIREMAN"), RelationshipGroup.Fireman);
			if (!Exists(pass3))
			{
				return;
			}

			pass3.MakeProofTo(false, true, false, false, false);
			pass3.SetPathfinding(true, true, true);

			Function.Call("SET_CHAR_PROP_INDEX", pass3, 0, 0, 0);
			
			Wait(20);
		}


		public void findFire()
		{
			// Only vehicles within 100 units of the player are checked.
			Vector3 playerPos = Player.Character.Position;
			Vehicle[] vehs = World.GetVehicles(playerPos, 100.0F);


			// The scan stops at the first burning vehicle. Each vehicle overwrites fire and
			// driveToLoc, so when none burns, fire ends false and driveToLoc holds the last
			// vehicle's position; a vehicle that no longer exists ends the scan early.
			for (i = 0; i < vehs.Length; i++)
			{
				caronfire = vehs[i];
				if (!Exists(caronfire))
				{
					return;
				}
				fire = caronfire.isOnFire;

				if (!Exists(caronfire))
				{
					return;
				}

				if (Exists(caronfire))
					driveToLoc = caronfire.Position;

				if (fire)
				{
					// A truck is spawned only if none exists; a truck already out just takes the
					// new driveToLoc as its target.
					caronfire = null;
					if (Exists(auto))
					{
						return;
					}

					createauto();
					return;
				}
			}
		}

		public float hose_aim()
		{
			// Offset from the truck to the fire on the ground plane; height is ignored.
			double newX = driveToLoc.X - auto.Position.X;
			double newY = driveToLoc.Y - auto.Position.Y;

			// The angle is taken from the truck to the fire position.
			double result = Math.Atan2(newY, newX);
			// Converts radians to degrees (180/π). Example: the fire 100 units east and 100 north of
			// the truck gives atan2 = 0.785 rad, so 45 degrees.
			result *= 57.29577951308232;

			// The hose is attached to the truck, so the angle is turned into the truck's frame.
			return (float)result - auto.Heading;
		}

		private void putOutFire()
		{
			if (Exists(auto))
			{
				if (auto.Position.DistanceTo(driveToLoc) < 25f)
				{
					// turn off siren
					auto.SirenActive = false;
					// The crew leave the truck before the hose effect appears.
					pedLeaveauto();
					// await firefighter to deploy hose
					Wait(1500);

					if (Exists(auto))
						water = World.CreateObject("amb_apple_1", auto.GetOffset(new Vector3(0F, 30F, 0F)));

					Wait(100);

					if (Exists(water))
					{
						// hide apple
						water.Visible = false;
						water.Collision = false;
						
						// makes the apple invisible and attached to the vehicle 
						if (Exists(auto))
							water.AttachToVehicle(auto, new Vector3(0F, 0F, 2.05F), new Vector3(0F, 0F, hose_aim()));

						// Both effects are started on the hidden object, so they follow its
						// position and heading.
						Function.Call("START_PTFX_ON_OBJ", "water_hose_jet", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);
						Function.Call("START_PTFX_ON_OBJ", "water_hose_spray", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);

					}

					// animation handler
					pedAnim();
					// ped await putting out the fire
					Wait(500);
					// Clears fire within 100 units of the stored position once the scene of
					// roughly 30 seconds in pedAnim has finished.
					World.ExtinguishFire(driveToLoc, 100f);
					Wait(1000);
					// firefighter pick up hose
					pedEnterauto();
					Wait(1000);
					destroyProp();

					// await fire truck to cool down
					if (Exists(auto))
						Wait(10000);

					if (Exists(water))
					{
						water.NoLongerNeeded();
						water.Delete();
					}

					// reset this variable to false back again
					fire = false;
					fireDrive = false;
				}
			}
		}

		/// <summary>
		/// Returns whether a drive order to the fire is active; the tick ignores the value and
		/// reads the field instead.
		/// </summary>
		public bool driveToFire()
		{
			// script clean up upon an unfortunate timing of player's death during script runtime.
			if (Player.Character.isDead)
			{
				// Cleanup runs but execution goes on; the Exists(auto) check below then returns,
				// since the truck has been deleted.
				pedcleanup();
				HQdrive = false;
			}
			if (!Exists(auto))
			{
				return fireDrive;
			}
			if (!Exists(driveToLoc))
			{
				return fireDrive;
			}

			// A truck more than 400 units from the player is deleted while fire stays true; the
			// next tick finds no truck, and findFire rescans and resets fire.
			if(auto.Position.DistanceTo(Player.Character.Position) > 400)
			{
				pedcleanup();
				HQdrive = false;
				return false;
			}
			// Orders are given only beyond 20 units; nearer than that the field is returned
			// unchanged, and putOutFire already acts within 25.
			if (auto.Position.DistanceTo(driveToLoc) > 20)
			{
				// Loads path nodes for the whole map so a route can be found; pedcleanup turns
				// this off again.
				Game.LoadAllPathNodes = true;
				auto.SirenActive = true;
				blockPerm();
				clearTask();
				
				// A missing or dead driver is replaced by a new ped in the driver seat, created
				// with no model given.
				if (!Exists(p) || p.isDead)
				{
					if (Exists(p) && p.isDead)
					{
						Wait(2000);
						p.NoLongerNeeded();
					}
					if (!Exists(auto))
					{
						fireDrive = true;
						return fireDrive;
					}
					p = auto.CreatePedOnSeat(VehicleSeat.Driver);
				}
				if (!Exists(auto) || !Exists(p))
				{
					return fireDrive;
				}

				// Warped in so that the drive order can start at once.
				if (!p.isSittingInVehicle(auto))
					p.WarpIntoVehicle(auto, VehicleSeat.Driver);

				if (!Exists(driveToLoc))
				{
					return fireDrive;
				}
				// The target is a point within 15 units of the fire, at speed 45; setting
				// fireDrive stops later ticks from issuing the order again.
				p.Task.DriveTo(driveToLoc.Around(15), 45, false, true);
				fireDrive = true;
			}
			return fireDrive;
		}

		private void pedLeaveauto()
		{
			// clearTask empties and locks every crew member's tasks before each one gets a leave
			// order.
			clearTask();

			if (Exists(p) && Exists(auto))
			{
				p.Task.LeaveVehicle(auto, true);
				p.SayAmbientSpeech("EMERG_ARRIVE_AT_SCENE");
			}

			if (Exists(pass) && Exists(auto))
			{
				pass.Task.LeaveVehicle(auto, true);
			}

			if (Exists(pass2) && Exists(auto))
			{
				pass2.Task.LeaveVehicle(auto, true);
			}

			if (Exists(pass3) && Exists(auto))
			{
				pass3.Task.LeaveVehicle(auto, true);
			}
		}

		/// <summary>
		/// Seats on return differ from those at spawn: pass goes to the left rear and pass2 to the
		/// front passenger seat.
		/// </summary>
		private void pedEnterauto()
		{
			clearTask();

			if (Exists(p) && Exists(auto))
				p.Task.EnterVehicle(auto, VehicleSeat.Driver);

			if (Exists(pass) && Exists(auto))
			{
				pass.Task.EnterVehicle(auto, VehicleSeat.LeftRear);
			}
			if (Exists(pass))
				pass.SayAmbientSpeech("SHOCKED");
			if (Exists(pass2) && Exists(auto))
			{
				pass2.Task.EnterVehicle(auto, VehicleSeat.RightFront);
			}

			if (Exists(pass3) && Exists(auto))
			{
				pass3.Task.EnterVehicle(auto, VehicleSeat.RightRear);
			}
		}

		/// <summary>
		/// Orders the truck to the nearer hall and returns true once the order is given; crew
		/// members already outside walk instead of riding.
		/// </summary>
		private bool driveToHQ()
		{
			// script clean up upon an unfortunate timing of player's death during script runtime.
			if (Player.Character.isDead)
			{
				pedcleanup();
				HQdrive = false;
			}


			Game.LoadAllPathNodes = true;

			if (!Exists(auto))
			{
				return HQdrive;
			}

			blockPerm();
			clearTask();

			// Siren off for the return trip.
			auto.AllowSirenWithoutDriver = false;
			auto.SirenActive = false;

			// Gives a second before pedWalk sends any crew still outside on foot.
			Wait(1000);

			pedWalk();

			if (!Exists(p) || p.isDead)
			{
				if (Exists(p) && p.isDead)
				{
					Wait(2000);
					p.NoLongerNeeded();
					p.Delete();
				}

				p = auto.CreatePedOnSeat(VehicleSeat.Driver);
			}

			if (!Exists(p))
				return HQdrive;

			if (!p.isSittingInVehicle(auto))
				p.WarpIntoVehicle(auto, VehicleSeat.Driver);

			// The nearer hall wins. Example: a truck 300 units from fireHall1 and 900 from
			// fireHall2 drives to fireHall1 at speed 35.
			if (auto.Position.DistanceTo(fireHall1) < auto.Position.DistanceTo(fireHall2))
			{
				p.Task.DriveTo(fireHall1, 35, false, true);
			}

			if (auto.Position.DistanceTo(fireHall2) < auto.Position.DistanceTo(fireHall1))
			{
				p.Task.DriveTo(fireHall2, 35, false, true);
			}

			p.SayAmbientSpeech("BLOCKED_VEHICLE");

			HQdrive = true;

			return HQdrive;
		}

		/// <summary>
		/// Deletes everything when the truck is far from the player or has reached a hall the
		/// player is not near.
		/// </summary>
		private void arriveAtHQ()
		{
			if (auto.Position.DistanceTo(Player.Character.Position) > 400)
			{
				pedcleanup();
				return;
			}

			// && binds before ||: the truck is within 20 of hall 1 while the player is over 40
			// away, or the same holds for hall 2. Example: truck 15 from fireHall2 with the player
			// 60 away is deleted; with the player 30 away it stays.
			if (auto.Position.DistanceTo(fireHall1) < 20
			&& Player.Character.Position.DistanceTo(fireHall1) > 40
			|| auto.Position.DistanceTo(fireHall2) < 20
			&& Player.Character.Position.DistanceTo(fireHall2) > 40)
				pedcleanup();

			return;
		}
		/// <summary>
		/// Clears every existing crew member's tasks first, then sets AlwaysKeepTask so the orders
		/// given next are kept.
		/// </summary>
		private void clearTask()
		{
			if (Exists(p))
			{
				p.Task.ClearAll();
			}

			if (Exists(pass))
			{
				pass.Task.ClearAll();
			}

			if (Exists(pass2))
			{
				pass2.Task.ClearAll();
			}

			if (Exists(pass3))
			{
				pass3.Task.ClearAll();
			}

			if (Exists(p))
			{
				p.Task.AlwaysKeepTask = true;
			}

			if (Exists(pass))
			{
				pass.Task.AlwaysKeepTask = true;
			}

			if (Exists(pass2))
			{
				pass2.Task.AlwaysKeepTask = true;
			}

			if (Exists(pass3))
			{
				pass3.Task.AlwaysKeepTask = true;
			}
		}

		/// <summary>
		/// BlockPermanentEvents keeps the crew on their scripted tasks instead of reacting to
		/// events around them.
		/// </summary>
		private void blockPerm()
		{
			if (Exists(p))
			{
				p.BlockPermanentEvents = true;
			}

			if (Exists(pass))
			{
				pass.BlockPermanentEvents = true;
			}

			if (Exists(pass2))
			{
				pass2.BlockPermanentEvents = true;
			}

			if (Exists(pass3))
			{
				pass3.BlockPermanentEvents = true;
			}
		}

		/// <summary>
		/// Reverses blockPerm for each crew member that exists.
		/// </summary>
		private void allowPerm()
		{
			if (Exists(p))
			{
				p.BlockPermanentEvents = false;
			}

			if (Exists(pass))
			{
				pass.BlockPermanentEvents = false;
			}

			if (Exists(pass2))
			{
				pass2.BlockPermanentEvents = false;
			}

			if (Exists(pass3))
			{
				pass3.BlockPermanentEvents = false;
			}
		}

		/// <summary>
		/// Deletes the crew and truck, calling NoLongerNeeded before Delete on each; fire and
		/// HQdrive are left to the callers.
		/// </summary>
		private void pedcleanup()
		{
			// Undoes the map-wide path node loading turned on by driveToFire and driveToHQ.
			Game.LoadAllPathNodes = false;

			if (Exists(p))
			{
				Function.Call("CLEAR_ALL_CHAR_PROPS", p);
				p.NoLongerNeeded();
				p.Delete();
			}

			if (Exists(pass))
			{
				Function.Call("CLEAR_ALL_CHAR_PROPS", pass);
				pass.NoLongerNeeded();
				pass.Delete();
			}

			if (Exists(pass2))
			{
				Function.Call("CLEAR_ALL_CHAR_PROPS", pass2);
				pass2.NoLongerNeeded();
				pass2.Delete();
			}

			if (Exists(pass3))
			{
				Function.Call("CLEAR_ALL_CHAR_PROPS", pass3);
				pass3.NoLongerNeeded();
				pass3.Delete();
			}

			if (Exists(auto))
			{
				auto.NoLongerNeeded();
				auto.Delete();
			}

			// Reset so that the next truck gets a fresh drive order.
			fireDrive = false;

		}
		/// <summary>
		/// This blocks for about 30 seconds in total: 6.5 seconds, then two passes of 11.7 seconds
		/// each. The hose object is recreated twice per pass to sweep the jet.
		/// </summary>
		public void pedAnim()
		{
			// Locks the crew onto scripted tasks before each gets a hand prop and is sent near the
			// fire.
			blockPerm();

			clearTask();

			if (Exists(p))
			{
				clipBoard = World.CreateObject("amb_clipboard", p.Position);
				if (Exists(clipBoard))
					clipBoard.AttachToPed(p, Bone.PH_R_Hand, new Vector3(0.0F, 0.0F, 0.0F), new Vector3(0.0F, 0.0F, 0.0F));
			}

			if (Exists(pass))
			{
				broom = World.CreateObject("amb_broom", pass.Position);
				if (Exists(broom))
					broom.AttachToPed(pass, Bone.PH_R_Hand, new Vector3(0.15F, 0.01F, 0.12F), new Vector3(0.0F, 0.0F, 0.0F));
			}

			if (Exists(pass2))
			{
				broom2 = World.CreateObject("amb_broom", pass2.Position);
				if (Exists(broom2))
					broom2.AttachToPed(pass2, Bone.PH_R_Hand, new Vector3(0.15F, 0.01F, 0.12F), new Vector3(0.0F, 0.0F, 0.0F));
			}

			if (Exists(pass3))
			{
				cameraTour = World.CreateObject("cj_camera", pass3.Position);
				if (Exists(cameraTour))
					cameraTour.AttachToPed(pass3, Bone.PH_R_Hand, new Vector3(0.0F, 0.0F, 0.0F), new Vector3(0.0F, 0.0F, 0.0F));
			}

			if (Exists(p))
			{
				// The driver and the third fireman walk while the other two run, each to a point
				// around the fire within 5 or 7 units.
				p.Task.GoTo(driveToLoc.Around(5));
			}

			if (Exists(pass))
			{
				pass.Task.RunTo(driveToLoc.Around(5));
				pass.SayAmbientSpeech("EMERG_ARRIVE_AT_SCENE");
			}

			if (Exists(pass2))
			{
				pass2.Task.RunTo(driveToLoc.Around(5));
			}

			if (Exists(pass3))
			{
				pass3.Task.GoTo(driveToLoc.Around(7));
			}

			Wait(6500);

			if (Exists(pass2))
				pass2.SayAmbientSpeech("EMERG_ARRIVE_AT_SCENE");

			// a grows by one per pass, so the jet aims at hose_aim plus 6 and then 16 in the first
			// pass, and plus 7 and then 17 in the second.
			float a = 5;			
			for (int i = 0; i < 2; i++)
			{
				// increase + 1 degree each interval to improve visual efficiency
				a++;

				if (Exists(water))
				{
					water.NoLongerNeeded();
					water.Delete();
				}

				if (Exists(auto))
					water = World.CreateObject("amb_apple_1", auto.GetOffset(new Vector3(0F, 30F, 0F)));

				Wait(100);
				if (Exists(auto))
				{
					// If the truck is wrecked, the new hose object is removed and no jet is shown
					// for that step.
					if (!auto.isDriveable)
					{
						if (Exists(water))
						{
							water.NoLongerNeeded();
							water.Delete();
						}
					}
				}

				if (Exists(water))
				{
					// hide apple
					water.Visible = false;
					water.Collision = false;

					// makes the apple invisible and attached to the vehicle 
					if (Exists(auto))
						water.AttachToVehicle(auto, new Vector3(0F, 0F, 2F), new Vector3(0F, 0F, hose_aim() + a));

					Function.Call("START_PTFX_ON_OBJ", "water_hose_jet", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);
					Function.Call("START_PTFX_ON_OBJ", "water_hose_spray", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);

				}

				if (Exists(pass3))
				{
					pass3.Task.TurnTo(driveToLoc);
				}

				if (Exists(p) && p.isAliveAndWell && !p.isGettingUp)
				{
					p.Animation.Play(super, "stand_idle_a", 1.0F, animflags);
				}

				if (Exists(pass) && pass.isAliveAndWell && !pass.isGettingUp)
				{
					pass.Animation.Play(sweep, "sweep_stand", 1.0f, animflags);
				}

				if (Exists(pass3) && pass3.isAliveAndWell && !pass3.isGettingUp)
				{
					pass3.Animation.Play(camera, "take_pictures", 1.0f, animflags);
				}

				Wait(500);
				if (Exists(pass2) && pass2.isAliveAndWell && !pass2.isGettingUp)
				{
					pass2.Animation.Play(sweep, "sweep_stand", 1.0f, animflags);
				}

				// Lets the animations and the jet play for seven seconds before the jet is moved.
				Wait(7000);

				if (Exists(water))
				{
					water.NoLongerNeeded();
					water.Delete();
				}

				if (Exists(auto))
					water = World.CreateObject("amb_apple_1", auto.GetOffset(new Vector3(0F, 30F, 0F)));

				Wait(100);
				if (Exists(auto))
				{
					if (!auto.isDriveable)
					{
						if (Exists(water))
						{
							water.NoLongerNeeded();
							water.Delete();
						}
					}
				}

				if (Exists(water))
				{
					// hide apple
					water.Visible = false;
					water.Collision = false;

					// makes the apple invisible and attached to the vehicle 
					if (Exists(auto))
						water.AttachToVehicle(auto, new Vector3(0F, 0F, 2F), new Vector3(0F, 0F, hose_aim() + a + 10));

					Function.Call("START_PTFX_ON_OBJ", "water_hose_jet", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);
					Function.Call("START_PTFX_ON_OBJ", "water_hose_spray", water, 0F, 0F, 0F, 0F, 0F, 0F, 1.0F);
				}

				if (Exists(p))
				{
					p.Task.GoTo(driveToLoc.Around(5));
				}

				if (Exists(pass))
				{
					pass.Task.GoTo(driveToLoc.Around(5));
				}

				if (Exists(pass2))
				{
					pass2.Task.GoTo(driveToLoc.Around(5));
				}

				if (Exists(pass3))
				{
					pass3.Task.GoTo(driveToLoc.Around(7));
				}
				// Last wait of the pass, giving the crew four seconds to walk in before the next
				// re-aim.
				Wait(4000);
			}
		}

		public void destroyProp()
		{
			// Detaches, releases and deletes each hand prop from pedAnim that still exists; the
			// hose object is handled by the callers.
			if (Exists(broom))
			{
				broom.Detach();
				broom.NoLongerNeeded();
				broom.Delete();
			}

			if (Exists(broom2))
			{
				broom2.Detach();
				broom2.NoLongerNeeded();
				broom2.Delete();
			}

			if (Exists(cameraTour))
			{
				cameraTour.Detach();
				cameraTour.NoLongerNeeded();
				cameraTour.Delete();
			}

			if (Exists(clipBoard))
			{
				clipBoard.Detach();
				clipBoard.NoLongerNeeded();
				clipBoard.Delete();
			}
		}
		/// <summary>
		/// Only crew members who are outside the truck walk to hall 2, whichever hall is nearer.
		/// Each of them has only its own tasks cleared, so the orders of the others stand.
		/// </summary>
		public void pedWalk()
		{
			if (Exists(pass) && !pass.isSittingInVehicle(auto))
			{
				// Each member's own tasks are cleared and locked before the walk so the order is
				// kept.
				pass.Task.ClearAll();
				pass.Task.AlwaysKeepTask = true;
				pass.Task.GoTo(fireHall2.Around(10), false);
				pass.SayAmbientSpeech("SHOCKED");
			}
			if (Exists(pass2) && !pass2.isSittingInVehicle(auto))
			{
				pass2.Task.ClearAll();
				pass2.Task.AlwaysKeepTask = true;
				pass2.Task.GoTo(fireHall2.Around(10), false);
				pass2.SayAmbientSpeech("THANKS");
			}
			if (Exists(pass3) && !pass3.isSittingInVehicle(auto))
			{
				pass3.Task.ClearAll();
				pass3.Task.AlwaysKeepTask = true;
				pass3.Task.GoTo(fireHall2.Around(10), false);
				pass3.SayAmbientSpeech("THANKS");
			}
		}
	}
}
