/*
 * Carries no data; the shared Empty instance avoids allocating one object per node-change event.
 */
using System;

public class NodeChangeEventArgs : EventArgs {
	public NodeChangeEventArgs() {
	}

	public static readonly NodeChangeEventArgs Empty=new NodeChangeEventArgs();
}
