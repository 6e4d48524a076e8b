// Stand-in for FullSerializer's fsResult: the outcome of a parse or a (de)serialization.
// This stand-in reports failures only; it raises no warnings.
using System;

namespace FullSerializer
{
	public struct fsResult
	{
		public static readonly fsResult Success = new fsResult(null);

		private readonly string error;

		private fsResult(string error)
		{
			this.error = error;
		}

		internal static fsResult Fail(string message)
		{
			return new fsResult(message ?? "failure");
		}

		public bool Failed
		{
			get { return error != null; }
		}

		public void AssertSuccess()
		{
			if (Failed)
			{
				throw new Exception("FullSerializer: " + error);
			}
		}

		// No warnings exist here, so this throws exactly when AssertSuccess does.
		public void AssertSuccessWithoutWarnings()
		{
			AssertSuccess();
		}
	}
}
