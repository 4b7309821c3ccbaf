// Stand-in for the Photon game server: plain stand-in that keeps players and rooms and relays RPCs and instantiations, one JSON object a line over TCP; not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

static class Program
{
	class Player { public int id; public StreamWriter writer; public Room room; }

	class Room
	{
		public string name;
		public int max;   // 0: no limit
		public bool open, visible;
		public readonly List<Player> players = new List<Player>();
		public readonly List<KeyValuePair<int, JObject>> buffer = new List<KeyValuePair<int, JObject>>();   // sender, event
	}

	static readonly object gate = new object();
	static readonly List<Player> players = new List<Player>();
	static readonly List<Room> rooms = new List<Room>();
	static int lastActor, lastRoom;

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5055;
		// Only clients on the same machine can connect, while a real Photon server accepts players
		// over the network. Each connection here gets its own thread and sends one line of JSON
		// per message.
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => Serve(client)) { IsBackground = true }.Start();
		}
	}

	static void Serve(TcpClient client)
	{
		Player p = new Player { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
		lock (gate)
		{
			p.id = ++lastActor;
			players.Add(p);
			Console.WriteLine("player " + p.id + " connected (" + players.Count + " online)");
			Send(p, new JObject { ["ev"] = "welcome", ["actor"] = p.id, ["count"] = players.Count });
			PushCount();
		}
		try
		{
			StreamReader reader = new StreamReader(client.GetStream());
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				JObject m = JObject.Parse(line);
				lock (gate) Handle(p, m);
			}
		}
		catch (Exception) { }   // a broken socket or line ends the player like a closed one
		lock (gate)
		{
			Leave(p);
			players.Remove(p);
			Console.WriteLine("player " + p.id + " disconnected (" + players.Count + " online)");
			PushCount();
		}
		client.Close();
	}

	static void Handle(Player p, JObject m)
	{
		switch ((string)m["op"])
		{
			case "joinRandom":
				Room free = p.room != null ? null : rooms.FirstOrDefault(r => r.open && r.visible && (r.max == 0 || r.players.Count < r.max));
				if (free != null) Join(p, free, "joined");
				else
				{
					Console.WriteLine("player " + p.id + " found no room to join");
					Send(p, new JObject { ["ev"] = "joinFailed" });
				}
				break;
			case "create":
				string name = (string)m["room"];
				if (string.IsNullOrEmpty(name))
					do name = "room" + ++lastRoom; while (rooms.Any(r => r.name == name));
				if (p.room != null || rooms.Any(r => r.name == name))
				{
					Console.WriteLine("player " + p.id + " could not create " + name);
					Send(p, new JObject { ["ev"] = "createFailed" });
					break;
				}
				Room made = new Room { name = name, max = (int?)m["max"] ?? 0, open = (bool?)m["open"] ?? true, visible = (bool?)m["visible"] ?? true };
				rooms.Add(made);
				Console.WriteLine("player " + p.id + " created " + name);
				Join(p, made, "created");
				break;
			case "leave":
				Leave(p);
				Send(p, new JObject { ["ev"] = "left" });
				break;
			case "open":
				if (p.room == null) break;
				p.room.open = (bool)m["open"];
				Console.WriteLine("player " + p.id + (p.room.open ? " opened " : " closed ") + p.room.name);
				break;
			case "rpc":
			case "inst":
				if (p.room == null) break;
				JObject e = (JObject)m.DeepClone();
				e.Remove("op");
				e.AddFirst(new JProperty("ev", (string)m["op"]));
				e["from"] = p.id;
				if ((bool?)m["buffered"] == true) p.room.buffer.Add(new KeyValuePair<int, JObject>(p.id, e));
				foreach (Player o in p.room.players) if (o != p) Send(o, e);
				break;
		}
	}

	// The joiner gets the room with its players, then what was buffered; the others get a notice.
	static void Join(Player p, Room r, string answer)
	{
		foreach (Player o in r.players) Send(o, new JObject { ["ev"] = "playerJoined", ["id"] = p.id });
		r.players.Add(p);
		p.room = r;
		Console.WriteLine("player " + p.id + " joined " + r.name + " (" + r.players.Count + (r.max > 0 ? "/" + r.max : "") + ")");
		Send(p, new JObject { ["ev"] = answer, ["open"] = r.open,
			["players"] = new JArray(r.players.Select(x => new JObject { ["id"] = x.id })) });
		foreach (KeyValuePair<int, JObject> b in r.buffer) Send(p, b.Value);
	}

	static void Leave(Player p)
	{
		Room r = p.room;
		if (r == null) return;
		r.players.Remove(p);
		r.buffer.RemoveAll(b => b.Key == p.id);
		p.room = null;
		Console.WriteLine("player " + p.id + " left " + r.name);
		foreach (Player o in r.players) Send(o, new JObject { ["ev"] = "playerLeft", ["id"] = p.id });
		if (r.players.Count == 0) rooms.Remove(r);
	}

	static void PushCount()
	{
		foreach (Player o in players) Send(o, new JObject { ["ev"] = "count", ["n"] = players.Count });
	}

	static void Send(Player p, JObject message)
	{
		try { p.writer.WriteLine(message.ToString(Formatting.None)); }
		catch (Exception) { }   // its reader thread sees the broken socket and removes it
	}
}
