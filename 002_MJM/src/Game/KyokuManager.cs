using System;
using System.Collections.Generic;
using MJM;
using NORLATEC;

namespace Game {
	/// <summary>局の進行</summary>
	public class KyokuManager : IDisposable {
		public void Dispose() {
		}
	}
}
