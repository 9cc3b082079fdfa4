using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// The link between the two players of a double battle: the host listens (StartServer), the
	/// other joins (JoinServer), over TCP at address:port. Commands are queued by SendToOther, sent
	/// once a frame by SendDoubleMsg as one line of JSON, and applied by ProcessDoubleMsgs to the
	/// partner's plane, the monsters and the revive circle. A partner silent for partnerTimeout
	/// seconds is taken as gone.
	/// </summary>
	public class NetWorkRender : MonoBehaviour
	{
		public enum Command
		{
			Position,
			Health,
			PlaneHealth,
			Skill,
			Revive,
			ReviveBeat,
			ReviveCirclePos,
			Beat
		}

		/// <summary>
		/// Where the host listens and the other player connects: a setting, this machine unless
		/// set.
		/// </summary>
		public static string address = CommConfig.SocketIP;
		public static int port = 9998;
		public static float partnerTimeout = 5f;

		public bool isClient;
		public bool isStart;
		public float relayTime;
		public bool bDisconnect;
		public bool isPartnerDisconnect;

		private TcpListener listener;
		private TcpClient client;
		private NetworkStream stream;
		private Thread reader;
		private readonly List<ArrayList> outgoing = new List<ArrayList>();
		private readonly ConcurrentQueue<ArrayList> incoming = new ConcurrentQueue<ArrayList>();
		private float lastHeard;
		private volatile bool linkLost;

		/// <summary>
		/// Listens for the other player as the host.
		/// </summary>
		public void StartServer()
		{
			isClient = false;
			bDisconnect = false;
			listener = new TcpListener(IPAddress.Parse(address), port);
			listener.Start();
			listener.BeginAcceptTcpClient(result =>
			{
				try
				{
					Attach(listener.EndAcceptTcpClient(result));
				}
				catch (Exception)
				{
					linkLost = true;
				}
			}, null);
		}

		/// <summary>
		/// Connects to the host as the other player.
		/// </summary>
		public void JoinServer()
		{
			isClient = true;
			bDisconnect = false;
			TcpClient tcp = new TcpClient();
			tcp.BeginConnect(address, port, result =>
			{
				try
				{
					tcp.EndConnect(result);
					Attach(tcp);
				}
				catch (Exception)
				{
					linkLost = true;
				}
			}, null);
		}

		/// <summary>
		/// The room is joined: the battle's messages flow from now, and a double battle that
		/// waited for the partner begins, with the partner's plane, as one with an AI partner
		/// begins at once.
		/// </summary>
		public void JoinRoomSucess()
		{
			isStart = true;
			isPartnerDisconnect = false;
			lastHeard = Time.realtimeSinceStartup;
			Game game = Game.instance;
			if (game != null && game.battleType == CONSTANT.BATTLE_TYPE.DOUBLE && game.plane == null)
			{
				game.InitGame(false);
				game.CreateFriendPlane();
			}
		}

		/// <summary>
		/// Connects again after the link dropped.
		/// </summary>
		public void ClientReconnect()
		{
			Close();
			if (isClient)
			{
				JoinServer();
			}
			else
			{
				StartServer();
			}
		}

		/// <summary>
		/// Connects again and rejoins the room.
		/// </summary>
		public void ClientReconnectJoinRoom()
		{
			ClientReconnect();
			JoinRoomSucess();
		}

		private void Attach(TcpClient tcp)
		{
			client = tcp;
			stream = tcp.GetStream();
			linkLost = false;
			reader = new Thread(Read);
			reader.IsBackground = true;
			reader.Start();
		}

		private void Read()
		{
			try
			{
				StreamReader lines = new StreamReader(stream, Encoding.UTF8);
				string line;
				while ((line = lines.ReadLine()) != null)
				{
					ArrayList batch = Spark.JSON.Parse(line) as ArrayList;
					if (batch != null)
					{
						foreach (object message in batch)
						{
							incoming.Enqueue((ArrayList)message);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			linkLost = true;
		}

		/// <summary>
		/// Queues a command for the partner. An unreliable one (a position, a beat) replaces the
		/// same command still queued, so only the newest goes.
		/// </summary>
		public void SendToOther(Command command, bool reliable, params object[] args)
		{
			if (!reliable)
			{
				outgoing.RemoveAll(m => (int)m[1] == (int)command && !(bool)m[0]);
			}
			ArrayList message = new ArrayList { reliable, (int)command };
			message.AddRange(args);
			outgoing.Add(message);
		}

		/// <summary>
		/// Sends what was queued this frame.
		/// </summary>
		public void SendDoubleMsg()
		{
			if (stream == null || outgoing.Count == 0)
			{
				return;
			}
			try
			{
				byte[] line = Encoding.UTF8.GetBytes(Spark.JSON.Stringify(outgoing) + "\n");
				stream.Write(line, 0, line.Length);
				outgoing.Clear();
			}
			catch (Exception)
			{
				linkLost = true;
			}
		}

		/// <summary>
		/// Applies what the partner sent, and notices a partner gone quiet.
		/// </summary>
		public void ProcessDoubleMsgs()
		{
			ArrayList message;
			while (incoming.TryDequeue(out message))
			{
				lastHeard = Time.realtimeSinceStartup;
				isPartnerDisconnect = false;
				Apply((Command)Convert.ToInt32(message[1]), message.GetRange(2, message.Count - 2));
			}
			if (isStart && (linkLost || Time.realtimeSinceStartup - lastHeard > partnerTimeout))
			{
				isPartnerDisconnect = true;
			}
		}

		private static float F(ArrayList args, int i)
		{
			return Convert.ToSingle(args[i]);
		}

		private void Apply(Command command, ArrayList args)
		{
			Game game = Game.instance;
			PlayerController friend = game.friendPlane;
			switch (command)
			{
				case Command.Position:
					if (friend != null)
					{
						friend.SetPosition(new Vector2(F(args, 0), F(args, 1)));
					}
					break;
				case Command.Health:
					// A monster of the same chapter group and index takes the hp the partner saw.
					foreach (EntityController entity in game.entitys.ToArray())
					{
						if (entity.chapter != null && Animator.StringToHash(entity.chapter.info.category) == Convert.ToInt32(args[0]) && entity.chapterIndex == Convert.ToInt32(args[2]) && F(args, 3) < entity.hp)
						{
							entity.hp = F(args, 3);
							// A monster the partner killed dies here as well.
							if (entity.hp <= 0)
							{
								entity.Die(false);
							}
						}
					}
					break;
				case Command.PlaneHealth:
					if (friend != null)
					{
						float hp = F(args, 0);
						if (hp < 0 && !friend.isGhost)
						{
							friend.CreateGhost();
						}
						else if (hp >= 0)
						{
							friend.hp = hp;
						}
					}
					break;
				case Command.Skill:
					string type = args[0].ToString();
					if (friend == null)
					{
						break;
					}
					if (type == "bomb")
					{
						friend.ShowBomb();
					}
					else if (type == "fury")
					{
						friend.StartPowerFury();
					}
					else
					{
						// A dash the partner picked up carries both planes, as it does there.
						friend.DropItemAward(type, Convert.ToInt32(args[1]));
						if (type == "dash" && game.plane != null && !game.plane.isDie)
						{
							game.plane.DropItemAward(type, Convert.ToInt32(args[1]));
						}
					}
					break;
				case Command.Revive:
					ApplyRevive(Convert.ToInt32(args[0]));
					break;
				case Command.ReviveBeat:
					game.SynReviveCirclePercent(F(args, 0));
					break;
				case Command.ReviveCirclePos:
					game.ShowReviveCirclePos(new Vector3(F(args, 0), F(args, 1), F(args, 2)));
					break;
				case Command.Beat:
					game.isOtherGiveUp = Convert.ToBoolean(args[3]);
					if (friend != null && F(args, 2) >= 0)
					{
						friend.hp = F(args, 2);
					}
					break;
			}
		}

		/// <summary>
		/// 1: the partner bought a life; 2: the partner pulled this plane up; 3: the partner gave
		/// up; 4: the partner let the circle go; 5: the partner's ghost healed itself whole.
		/// </summary>
		private void ApplyRevive(int code)
		{
			Game game = Game.instance;
			switch (code)
			{
				case 1:
					game.DestoryReviveCircle();
					game.CreateFriendPlane(true);
					break;
				case 2:
					game.DestoryReviveCircle();
					if (game.plane != null && game.plane.isGhost)
					{
						game.plane.RemoveGhost();
					}
					break;
				case 3:
					game.isOtherGiveUp = true;
					break;
				case 4:
					game.DestoryReviveCircle();
					break;
				case 5:
					game.DestoryReviveCircle();
					if (game.friendPlane != null && game.friendPlane.isGhost)
					{
						game.friendPlane.RemoveGhost();
					}
					SendToOther(Command.Revive, true, 2);
					break;
			}
		}

		public bool IsDisconnecting()
		{
			return bDisconnect;
		}

		/// <summary>
		/// Ends the link for good.
		/// </summary>
		public void Disconnect()
		{
			bDisconnect = true;
			isStart = false;
			Close();
		}

		private void Close()
		{
			if (client != null)
			{
				client.Close();
				client = null;
			}
			if (listener != null)
			{
				listener.Stop();
				listener = null;
			}
			stream = null;
		}

		public void OnDestroy()
		{
			Disconnect();
		}
	}
}
