namespace SapServer
{
	/// <summary>
	/// The stand-in's web server: every POST is a function call, every GET the updater's version
	/// question.
	/// </summary>
	public static class StandIn
	{
		public static WebApplication Build(string port, string seedFolder, string statePath)
		{
			var functions = new Functions(new World(seedFolder, statePath));
			var builder = WebApplication.CreateSlimBuilder();
			builder.Logging.ClearProviders();
			builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
			var app = builder.Build();

			// The stand-in has no newer build, which the app reads from a plain text answer.
			app.MapGet("/{**path}", () => Results.Text("no update"));
			app.MapPost("/{**path}", async (HttpRequest request) =>
			{
				using var reader = new StreamReader(request.Body);
				string text = await reader.ReadToEndAsync();
				return Results.Text(functions.Handle(text), "text/plain", System.Text.Encoding.UTF8);
			});
			return app;
		}
	}
}
