// Stand-in for the Windows Media Player ActiveX wrapper (AxWMPLib.AxWindowsMediaPlayer).
// Mono's AxHost throws on ContainingControl, so this is a plain hidden Control that carries
// ContainingControl, OcxState and ISupportInitialize itself; it plays nothing.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AxWMPLib
{
	public class AxWindowsMediaPlayer : Control, ISupportInitialize
	{
		public ContainerControl ContainingControl;
		public AxHost.State OcxState;

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
