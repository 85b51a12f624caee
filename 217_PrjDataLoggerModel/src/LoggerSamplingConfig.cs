namespace Prj_DataLogger.Model
{
	///<summary>
	///	Storing the relevant values of the feature "SamplingOutputSetting"
	///</summary>
	public class LoggerSamplingConfig
	{
		/// <summary>
		/// The numeric values are the register values the device uses for this setting, so they
		/// must not be renumbered.
		/// </summary>
		public enum UseRingBuffer : int
		{
			StopSamplingWhenMemoryCardFull		= 0,
			KeepOnSamplingEvenIfMemoryCardFull	= 1,		// Enable
		}

		private uint				samplingPeriod = 0;
		/// <summary>
		///		0x0000:SamplingPeriod = 50ms; 0x0001:SamplingPeriod = 100ms; otherwise SamplingPeriod = register value * 0.5 (sec)
		/// </summary>
		public uint SamplingPeriod { get { return samplingPeriod; } set { samplingPeriod = value; } }
		

		private uint				samplingDotCount = 0;
		/// <summary>
		///	The count of sampling dots (sectors).
		/// </summary>
		public uint SamplingDotCount { get { return samplingDotCount; } set { samplingDotCount = value; } }
		
		
		/// <summary>
		/// Defaults to continuing when the card is full, while the sampling page's radio buttons
		/// default to stopping.
		/// </summary>
		private UseRingBuffer		ringBufferConfig = UseRingBuffer.KeepOnSamplingEvenIfMemoryCardFull;
		/// <summary>
		///		0x0000:Stopping data recording when memory card is full
		///		0x0001:Continue data recording when memory card is full
		/// </summary>
		public UseRingBuffer RingBufferConfig { get { return ringBufferConfig; } set { ringBufferConfig = value; } }

		/// <summary>
		/// Only used when SamplingPeriod is 0; CompareTo ignores it for any other period.
		/// </summary>
		private uint				triggeredSamplingRegister = 0;
		/// <summary>
		///		The register which triggers the sampling.
		/// </summary>
		public uint TriggeredSamplingRegister { get { return triggeredSamplingRegister; } set { triggeredSamplingRegister = value; } }
		
		
		/// <summary>
		///		Returns 0 if both sampling settings are equal, otherwise -1.
		/// </summary>
		public int CompareTo(LoggerSamplingConfig config)
		{
			if (config == null)
				return -1;

			// TriggeredSamplingRegister is checked separately below because it only counts in
			// triggered mode.
			bool isOk = (SamplingPeriod == config.SamplingPeriod) && (SamplingDotCount == config.SamplingDotCount) && (RingBufferConfig == config.RingBufferConfig);

			if (isOk)
			{
				// A period of 0 marks triggered sampling here, so only then must the trigger
				// registers match too.
				if ((SamplingPeriod == 0) && (TriggeredSamplingRegister != config.TriggeredSamplingRegister))
					isOk = false;
			}
			
			return (isOk ? 0 : -1);
		}
	}
}
