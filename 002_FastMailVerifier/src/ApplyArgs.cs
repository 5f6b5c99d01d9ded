/*
 * Event arguments that carry a VerifierSettings object to event handlers.
 */
namespace FastMailVerifier
{
	using System;

	public class ApplyArgs : System.EventArgs
	{
		public VerifierSettings settings;
		public ApplyArgs(VerifierSettings Settings)
		{
			this.settings = Settings;
		}
	}
}
