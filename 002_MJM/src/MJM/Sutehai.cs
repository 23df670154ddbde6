/*
 * Keeps one seat's discards in the order they were added, with indexed reads, access to the latest
 * discard and a text form.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MJM
{
	public class Sutehai
	{
		public static int SutehaiMax = 32; // 6巡 * 4 + 8
		
		List<PaiData> pais;
		
		public Sutehai() { pais = new List<PaiData>(); }
		
		public int Count { get { return pais.Count; } }
		
		public PaiData this[int index] { get { return pais[index]; } }
		
		public void Add(PaiData pai) { pais.Add(pai); }
		
		public PaiData Last() {
			if(pais.Count > 0) return pais[pais.Count-1];
			// An empty list throws IndexOutOfRangeException rather than returning a default tile.
			throw new IndexOutOfRangeException();
		}
		
		public override string ToString()
		{
			// Each tile is preceded by a separator and one more is appended at the end, so tiles A
			// and B give " | A | B | " and an empty list gives " | ".
			return "" + pais.Aggregate(string.Empty, (string str,PaiData pai) => str+" | "+pai.ToString()) + " | ";
		}
	}
}
