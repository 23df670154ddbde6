/*
 * Keeps a play log of timestamped, tagged lines in memory and writes it to a ring of four files,
 * PLA.bin to PLD.bin, in a data folder under Application.persistentDataPath. AppendLine fills four
 * StringBuilders in turn. Flush writes them oldest first, rotating the text after each line's tag.
 * getUploadLog reads the files back, filters the lines by tag and time, and undoes the rotation.
 * All of these share the static fields filename, ssd_index, str_buf and buf_index, which init sets
 * up; AppendLine calls init itself when the buffers are missing.
 */
using UnityEngine;
using System.IO;
using System.Text;

namespace MJM
{
	public static class PlayLog
	{
		static readonly string LOG_DIR_NAME = "data";
		
		/// <summary>
		/// Allocates the four buffers, picks a file with room through getSSDIndex, and creates the
		/// log folder when it is absent so the StreamWriter in Flush can create the file.
		/// </summary>
		public static void init()
		{
			str_buf = new StringBuilder[RING_BUFFER_NUM];
			for(int i = 0; i < str_buf.Length; i++) {
				str_buf[i] = new StringBuilder(BUFFER_SIZE);
			}
			buf_index = 0;
			ssd_index = getSSDIndex();
			filename = getSSDFileName(ssd_index);

			FileInfo fi = new FileInfo(filename);
			DirectoryInfo di = new DirectoryInfo(fi.DirectoryName);
			if(!di.Exists) {
				di.Create();
			}
		}
		
		/// <summary>
		/// Returns the first of the four indices whose file is missing or under SSD_CAP bytes (3
		/// MiB less 16 KiB). When all four files are at or over that size, it falls back to 0.
		/// </summary>
		static int getSSDIndex()
		{
			for(int i = 0; i < RING_SSD_NUM; i++) {
				string fn = getSSDFileName(i);
				FileInfo fi = new FileInfo(fn);
				if(!fi.Exists) {
					return i;
				} else if(fi.Length < SSD_CAP) {
					return i;
				}
			}
			return 0;
		}
		
		public static void AppendLine(string tag, string addstr)
		{
			if(str_buf == null || str_buf[buf_index] == null) {
				init();
			}
			str_buf[buf_index].AppendLine(System.DateTime.Now.ToString("yyMMdd HH:mm:ss.fff[") + tag + "]" + addstr);

			// Once the buffer passes BUFFER_CAP (16,256 characters), the next buffer in the ring
			// becomes current and is emptied. If all four fill before a Flush, the oldest text is
			// lost.
			if(str_buf[buf_index].Length > BUFFER_CAP) {
				buf_index = (buf_index+1)%RING_BUFFER_NUM;
				str_buf[buf_index].Length = 0;
			}
		}
		
		public static void Flush()
		{
			try
			{
				int total = 0;
				foreach (var v in str_buf)
				{
					if (v.Length > 0)
						total += v.ToString().ToCharArray().Length;
				}
				if(total == 0)
        			return;
				
				FileInfo fi = new FileInfo(filename);
				// Moves to the next file and deletes its old content when appending the total
				// character count would pass 3,145,728. For example, a 3,140,000-byte file plus
				// 6,000 characters rolls over.
				if(fi.Exists && fi.Length + total > SSD_FILE_SIZE) {
					ssd_index = (ssd_index+1)%RING_SSD_NUM;
					filename = getSSDFileName(ssd_index);
					fi = new FileInfo(filename);
					fi.Delete();
				}
				
				StreamWriter sw = new StreamWriter(filename, fi.Exists);
				for(int i = 0; i < RING_BUFFER_NUM; i++) {
					// Starting at buf_index+1 writes the buffers oldest first and the current one
					// last. With buf_index at 2, the order is 3, 0, 1, 2.
					int idx = (buf_index + i + 1) % RING_BUFFER_NUM;
					if(str_buf[idx].Length > 0) {
						StringReader sr = new StringReader(str_buf[idx].ToString());
						while(sr.Peek() > -1) {
							string wstr = sr.ReadLine();
							sw.WriteLine(enc(wstr));
						}
						str_buf[idx].Length = 0;
					}
				}
				buf_index = 0;

				sw.Close();
				sw.Dispose();
				check_dec(filename);
			}
			catch(System.Exception)
			{
			}
		}
		
		public static void clear_log()
		{
			FileInfo fi = new FileInfo(filename);
			if(fi.Exists) {
				fi.Delete();
			}
		}
		
		static string getSSDFileName(int idx)
		{
			// Adding RING_SSD_NUM before taking the remainder keeps the index in 0..3, so -1 maps
			// to PLD.bin and 5 maps to PLB.bin.
			idx = (idx+RING_SSD_NUM)%RING_SSD_NUM;
			return Application.persistentDataPath + "/" + LOG_DIR_NAME + "/PL" + (char)('A' + idx) + ".bin";
		}
		
		static string getMCFileName()
		{
			return "MC.bin";
		}

		const int RING_BUFFER_NUM = 4;
		const int BUFFER_SIZE = 16 * 1024;
		const int BUFFER_CAP = 15 * 1024 + 1024 - 128;
		
		const int RING_SSD_NUM = 4;
		const int SSD_FILE_SIZE = 3 * 1024 * 1024;
		const int SSD_CAP = 3 * 1024 * 1024 - 16 * 1024;
		
		static string filename = null;
		static StringBuilder[] str_buf = null;
		static int buf_index = 0;
		static int ssd_index = 0;
		
		static string enc(string str)
		{
			return enc_dec(str, true);
		}
		static string dec(string str)
		{
			return enc_dec(str, false);
		}

		/// <summary>
		/// Leaves the prefix up to the first ']' at or after index 19 untouched. Every character
		/// from '!' to '~' after it is rotated within that 94-character range, by the sum of the
		/// prefix's character codes mod 94; decoding rotates by 94 minus that amount. With a shift
		/// of 5, 'A' becomes 'F', and 'F' shifted by 89 becomes 'A' again. The line's length never
		/// changes. When no ']' is found, the prefix is empty, the shift is 0 and the text comes
		/// back as it was.
		/// </summary>
		static string enc_dec(string str, bool isenc)
		{
			if(str.Length < 19)
				return str;
			int xi = str.IndexOf(']', 19) + 1;
			if(xi < 0)
				return str;
			if(str.Length < xi)
				return str;
				
			string xstr = str.Substring(0, xi);
			int xl = 0;
			foreach(char c in xstr)
				xl += (int)c;
			StringBuilder sb = new StringBuilder(str.Length);
			sb.Append(str.Substring(xi));
			xl %= 0x5e;
			if(!isenc) {
				xl = -xl + 0x5e;
			}
				
			for(int j = xi; j < str.Length; j++) {
				if(str[j] >= '!' && str[j] <= '~') {
					sb[j-xi] = (char)(((int)str[j] - 0x21 + xl)%0x5e + 0x21);
				}
			}
			
			return xstr + sb.ToString();
		}
		
		static void check_dec(string filnam)
		{
		}
		
		public static string getUploadLog(string[] tag, System.DateTime begin_date, System.DateTime end_date, int max_size)
		{
			// Starts at the file after the current one, the oldest in ring order, so lines are
			// gathered oldest first and the current file comes last.
			int idx = (ssd_index + 1) % RING_SSD_NUM;
			System.DateTime?[] bgn_log_dt = new System.DateTime?[RING_SSD_NUM];
			System.DateTime?[] end_log_dt = new System.DateTime?[RING_SSD_NUM];

			for(int i = 0; i < RING_SSD_NUM; i++) {
				end_log_dt[i] = getSSDdatetime(getSSDFileName(idx), ref bgn_log_dt[i]);
				idx = (idx + 1) % RING_SSD_NUM;
			}
			
			StringBuilder sb = new StringBuilder(max_size);
			for(int i = 0; i < RING_SSD_NUM; i++) {
				if(end_log_dt[i] != null && end_log_dt[i] > begin_date && bgn_log_dt[i] != null && bgn_log_dt[i] < end_date) {
					// After four steps idx has wrapped back to its starting value, and
					// getSSDFileName reduces idx+i mod 4, so the file read here matches entry i of
					// the time arrays.
					getTag(getSSDFileName(idx+i), tag, begin_date, end_date, max_size, ref sb);
				}
			}

			return sb.ToString();
		}
		
		static void getTag(string filnam, string[] tag, System.DateTime begin_date, System.DateTime end_date, int max_size, ref StringBuilder sb)
		{
			FileInfo fi = new FileInfo(filnam);
			if(!fi.Exists)
				return;
				
			StreamReader sr = new StreamReader(filnam);
			string rstr;

			while((rstr = sr.ReadLine()) != null) {
				bool match = false;
				foreach(string t in tag)
				{
					// AppendLine's timestamp prefix is 20 characters, so the tag starts at index
					// 20. A line matches when its text there begins with any of the given tags.
					if(rstr.Length < t.Length + 20 + 1)	// min date len
						continue;
					if(rstr.Substring(20, t.Length) != t)	// in tag date len
						continue;
					
					match = true;
					break;
				}
				if(!match)
					continue;

				System.DateTime? dt = getDateTimeFromLine(rstr);
				
				if(dt == null)
					continue;
				if(dt == null || dt <= begin_date)
					continue;
				if(dt == null || dt >= end_date)
					continue;
					
				// Reading stops at the first line that would bring the total to max_size. Encoded
				// and decoded lines have the same length, so this check covers the text that is
				// appended.
				if(sb.Length + rstr.Length >= max_size)
					break;
				sb.AppendLine(dec(rstr));
			}
			
			sr.Close();
			sr.Dispose();
		}
		
		static System.DateTime? getSSDdatetime(string filnam, ref System.DateTime? bgn_dt)
		{
			FileInfo fi = new FileInfo(filnam);
			if(!fi.Exists) {
				return null;
			}
				
			StreamReader sr = new StreamReader(filnam);
			string fstr = sr.ReadLine();

			Stream stream = sr.BaseStream;
			// The last 128 bytes are scanned for the last line first, and the window doubles
			// until it holds the whole last line.
			long back = 128;
			string lstr = string.Empty;
			while (true) {
				if (stream.Length > back) {
					stream.Seek (-back, System.IO.SeekOrigin.End);
				} else {
					stream.Seek (0, System.IO.SeekOrigin.Begin);
				}
				sr.DiscardBufferedData();
				
				lstr = string.Empty;
				int n = 0;
				string rstr;
				while((rstr = sr.ReadLine()) != null) {
					lstr = rstr;
					n++;
				}
				if (n > 1 || stream.Length <= back)
					break;
				back *= 2;
			}
			
			stream.Close();
			sr.Close();
			sr.Dispose();

			bgn_dt = getDateTimeFromLine(fstr);
			System.DateTime? end_dt = getDateTimeFromLine(lstr);
			return end_dt;
		}
		
		/// <summary>
		/// Reads yy, MM, dd, HH, mm and ss at offsets 0, 2, 4, 7, 10 and 13, adds 2000 to the year
		/// and drops the milliseconds. Returns null for lines shorter than 15 characters or with a
		/// non-numeric field.
		/// </summary>
		static System.DateTime? getDateTimeFromLine(string logstr)
		{
			if(logstr.Length < 15)
				return null;

			int year;
			if(System.Int32.TryParse(logstr.Substring(0, 2), out year))
				year += 2000;
			else
				return null;
			
			int month;
			if(System.Int32.TryParse(logstr.Substring(2, 2), out month))
				;
			else
				return null;
			
			int day;
			if(System.Int32.TryParse(logstr.Substring(4, 2), out day))
				;
			else
				return null;

			int hour;
			if(System.Int32.TryParse(logstr.Substring(7, 2), out hour))
				;
			else
				return null;
			
			int min;
			if(System.Int32.TryParse(logstr.Substring(10, 2), out min))
				;
			else
				return null;
			
			int sec;
			if(System.Int32.TryParse(logstr.Substring(13, 2), out sec))
				;
			else
				return null;
			return new System.DateTime(year, month, day, hour, min, sec);
		}
	}
}
