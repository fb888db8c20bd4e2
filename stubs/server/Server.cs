// Stand-in for the app's web server, which can't be had here. `dotnet run --project stubs/server --
// PORT` listens on 127.0.0.1 only and answers the app's requests from data.txt: the location list,
// the search parameters and the mug shots (blank placeholder images); anything else is 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class Server
{
	public static void Main( string[] args )
	{
		Start( int.Parse( args[0] ) );
		Console.WriteLine( "listening on http://127.0.0.1:" + args[0] + "/" );
		Thread.Sleep( Timeout.Infinite );
	}

	public static HttpListener Start( int port )
	{
		string dir = AppContext.BaseDirectory;
		StringBuilder locations = new StringBuilder(), searchParams = new StringBuilder(), crimes = new StringBuilder();
		foreach( string line in File.ReadAllLines( Path.Combine( dir, "data.txt" ) ) ){
			if( line.StartsWith( "#" ) || line.Trim() == string.Empty ) continue;
			string[] f = line.Split( ' ', 2 );
			string value = WebUtility.HtmlEncode( f[1] );
			if( f[0] == "state" ){
				locations.Append( "<state>" + value.Split( ',' )[0] + "</state>\n" );
				searchParams.Append( "<s>" + value + "</s>\n" );
			} else if( f[0] == "county" ){
				locations.Append( "<county>" + value + "</county>\n" );
				searchParams.Append( "<c>" + value + "</c>\n" );
			} else if( f[0] == "city" ){
				locations.Append( "<city>" + value + "</city>\n" );
			} else if( f[0] == "crime" ){
				crimes.Append( "<ct>" + value + "</ct>\n" );
			}
		}
		byte[] image = File.ReadAllBytes( Path.Combine( dir, "blank.jpg" ) );
		Dictionary<string, byte[]> answers = new Dictionary<string, byte[]> {
			{ "/justice/locations.php", Encoding.UTF8.GetBytes( locations.ToString() ) },
			{ "/justice/searchparams2.php", Encoding.UTF8.GetBytes( searchParams.ToString() + crimes ) },
			{ "/justice/searchparams.php", Encoding.UTF8.GetBytes( searchParams.ToString() + crimes ) },
		};
		for( int i = 1; i <= 4; i++ ) answers["/justice/mugShots/mug_0" + i + ".jpg"] = image;

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add( "http://127.0.0.1:" + port + "/" );
		listener.Start();
		new Thread( () => {
			while( listener.IsListening ){
				HttpListenerContext context;
				try{ context = listener.GetContext(); }
				catch( HttpListenerException ){ return; }
				byte[] body;
				if( !answers.TryGetValue( context.Request.Url.AbsolutePath, out body ) ){
					context.Response.StatusCode = 404;
					body = new byte[0];
				}
				context.Response.ContentType = body == image ? "image/jpeg" : "text/xml";
				context.Response.OutputStream.Write( body, 0, body.Length );
				context.Response.Close();
			}
		} ) { IsBackground = true }.Start();
		return listener;
	}
}
