using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The engine's log while it is open: an [Error] line is an exception the engine caught.</summary>
sealed class EngineLog : IDisposable
{
	readonly TextWriter saved = Console.Out;
	readonly StringWriter text = new StringWriter();

	public EngineLog() { Console.SetOut(text); }

	public string Text => text.ToString();

	public void AssertNoErrors()
	{
		string error = text.ToString().Split('\n').FirstOrDefault(l => l.StartsWith("[Error]"));
		Assert.True(error == null, error + "\n" + text);
	}

	public void Dispose() { Console.SetOut(saved); }
}
