/*
 * Holds the time range, size limit and tags for a play-log upload request, turning string dates
 * and an ArrayList of tags into typed values.
 */
using System;
using System.Collections;
using UnityEngine;

namespace MJM
{
	public class RecvPlayLog
	{
		public RecvPlayLog(string _begin, string _end, int _maxsize, ArrayList _tag)
		{
			// A date string that cannot be parsed becomes the current time.
			if(!DateTime.TryParse(_begin, out begin))
				begin = System.DateTime.Now;
			if(!DateTime.TryParse(_end, out end))
				end = System.DateTime.Now;
				
			maxsize = _maxsize;
			// Each tag is cast to string, so an element that is not a string throws.
			tag = new string[_tag.Count];
			for(int i = 0; i < _tag.Count; i++) {
				tag[i] = (string)_tag[i];
			}
		}

		public DateTime getBegin()
		{
			return begin;
		}

		public DateTime getEnd()
		{
			return end;
		}
		
		public int getMaxSize()
		{
			return maxsize;
		}
		
		public string[] getTag()
		{
			return tag;
		}
		
		DateTime begin;
		DateTime end;
		int maxsize;
		string[] tag;
	}
}
