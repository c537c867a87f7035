// Stand-in for the game's web server: serves the data tables (CSV/), the time, the stored chip count and the
// daily share limit over HTTP on 127.0.0.1, started in-process on a free port. State is kept in memory.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer
{
	// The clock the server reads; tests may replace it to move time.
	public Func<DateTime> Now = () => DateTime.UtcNow;

	readonly string dataDir;
	readonly int shareLimit;
	int chip;
	DateTime shareDay;
	int shares;
	HttpListener listener;
	Thread thread;

	public string Url { get; private set; }

	public GameServer (string dataDir, int shareLimit = 3, int chip = 0)
	{
		this.dataDir = dataDir;
		this.shareLimit = shareLimit;
		this.chip = chip;
	}

	public void Start ()
	{
		TcpListener probe = new TcpListener (IPAddress.Loopback, 0);
		probe.Start ();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop ();

		Url = "http://127.0.0.1:" + port;
		listener = new HttpListener ();
		listener.Prefixes.Add (Url + "/");
		listener.Start ();
		thread = new Thread (Loop) { IsBackground = true };
		thread.Start ();
	}

	public void Stop ()
	{
		listener.Close ();
		thread.Join ();
	}

	void Loop ()
	{
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext ();
			} catch (Exception) {
				return;
			}
			Handle (context);
		}
	}

	void Handle (HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;
		string path = request.Url.AbsolutePath;
		byte[] body;
		DateTime now = Now ().ToUniversalTime ();

		if (path.StartsWith ("/CSV/")) {
			string file = Path.Combine (dataDir, "CSV", Uri.UnescapeDataString (path.Substring ("/CSV/".Length)));
			body = File.Exists (file) ? File.ReadAllBytes (file) : null;
		} else if (path == "/time_format.php") {
			body = Text (now.ToLocalTime ().ToString ("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
		} else if (path == "/time.php") {
			body = Text (((long)(now - DateTime.UnixEpoch).TotalSeconds).ToString (CultureInfo.InvariantCulture));
		} else if (path == "/chip.php") {
			if (request.QueryString ["chip"] != null) {
				chip = int.Parse (request.QueryString ["chip"], CultureInfo.InvariantCulture);
			}
			body = Text (chip.ToString (CultureInfo.InvariantCulture));
		} else if (path == "/share.php") {
			DateTime today = now.ToLocalTime ().Date;
			if (today != shareDay) {
				shareDay = today;
				shares = 0;
			}
			if (shares < shareLimit) {
				shares++;
				body = Text ("1");
			} else {
				body = Text ("0");
			}
		} else {
			body = null;
		}

		if (body == null) {
			response.StatusCode = 404;
			body = Text ("Not Found");
		}
		response.ContentType = "text/plain; charset=utf-8";
		response.ContentLength64 = body.Length;
		response.OutputStream.Write (body, 0, body.Length);
		response.Close ();
	}

	static byte[] Text (string s)
	{
		return Encoding.UTF8.GetBytes (s);
	}
}
