/*
 * Keeps the last reported progress and raises ProgressChanged on every Report, even if unchanged.
 */
using System;

namespace Lorvomex.Common.PDFCreator.DTO
{
	public class DeclarationProgress : IProgress<int>
	{
		public int Progress { get; private set; }

		public event EventHandler ProgressChanged;
		public void Report(int value)
		{
			Progress = value;
			ProgressChanged?.Invoke(this, EventArgs.Empty);
		}

	}
}
