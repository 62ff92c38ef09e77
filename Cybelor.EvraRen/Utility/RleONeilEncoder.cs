/*
 * Encodes a row-major byte image into a run-length stream framed by the bytes 27,'B' and 27,'E'.
 * ProcessLine first splits each row into runs of equal bytes. All-zero rows are counted and
 * written as 'A' plus a count, rows with few runs as 'G' plus value/count pairs, and other rows as
 * 'U' plus the raw bytes. The IntPtr overload does the same over unmanaged memory after converting
 * the width.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cybelor.EvraRen.Utility
{
	public class RleONeilEncoder
	{
		/// <summary>
		/// One run within a row: the repeated byte value and how many times it occurs in a row,
		/// starting at one.
		/// </summary>
		private class ByteRepeat
		{
			public readonly byte Chr;
			public byte Count;

			public ByteRepeat(byte chr)
			{
				Chr = chr;
				Count = 1;
			}
		}

		public static byte[] Encode(int width, int height, byte[] data)
		{
			MemoryStream memoryStream = new MemoryStream();

      using (BinaryWriter writer = new BinaryWriter(memoryStream))
			{
				writer.Write((byte)27);
				writer.Write((byte)'B');
				
				byte zerosCounter = 0;
				for (int line = 0; line < height; line++)
				{
					ByteRepeat[] repeats = ProcessLine(line * width, width, data);
					// A single run of zero means the whole row is zero. Such rows are not written
					// individually but are accumulated in zerosCounter.
					if (repeats.Length == 1 && repeats[0].Chr == 0)
					{
						zerosCounter++;
						// A run of 255 zero rows is flushed as 'A',255 because the count must fit
						// in one byte, and counting then restarts.
						if (zerosCounter == byte.MaxValue)
						{
							writer.Write((byte)'A');
							writer.Write(zerosCounter);
							zerosCounter = 0;
						}
						continue;
					}
					// Pending zero rows are written before the current row so the output keeps row
					// order.
					if (zerosCounter > 0)
					{
						writer.Write((byte)'A');
						writer.Write(zerosCounter);
						zerosCounter = 0;
					}
          // Each run costs two bytes, so 'G' is used only when the runs are no longer than the raw
          // row. For example, a width-8 row 00 00 FF FF FF FF 00 00 has 3 runs, 6 <= 8, and
          // becomes 'G' 00 2 FF 4 00 2.
          if (repeats.Length * 2 <= width)
					{
						writer.Write((byte)'G');
						foreach (ByteRepeat br in repeats)
						{
							writer.Write(br.Chr);
							writer.Write(br.Count);
						}
					}
					else
					{
						writer.Write((byte)'U');
						for (int i = line * width; i < (line + 1) * width; i++)
						{
							writer.Write(data[i]);
						}
					}
				}
				// Zero rows at the bottom of the image are flushed here, since no later non-zero
				// row triggers the flush.
				if (zerosCounter > 0)
				{
					writer.Write((byte)'A');
					writer.Write(zerosCounter);
				}

				writer.Write((byte)27);
				writer.Write((byte)'E');
			}
			return memoryStream.ToArray();
		}

		public static unsafe byte[] Encode(int width, int height, IntPtr data)
		{
			// The width is divided by 8 before use, so a width of 640 becomes 80 bytes per row.
			width /= 8;

			MemoryStream memoryStream = new MemoryStream();
			int size = width * height;

			using (BinaryWriter writer = new BinaryWriter(memoryStream))
			{
				writer.Write((byte)27);
				writer.Write((byte)'B');

				byte* dataPtr = (byte*)data.ToPointer();
				byte zerosCounter = 0;
				for (int line = 0; line < height; line++)
				{
					ByteRepeat[] repeats = ProcessLine(line * width, width, dataPtr, size);
					if (repeats.Length == 1 && repeats[0].Chr == 0)
					{
						zerosCounter++;
						if (zerosCounter == byte.MaxValue)
						{
							writer.Write((byte)'A');
							writer.Write(zerosCounter);
							zerosCounter = 0;
						}
						continue;
					}
					if (zerosCounter > 0)
					{
						writer.Write((byte)'A');
						writer.Write(zerosCounter);
						zerosCounter = 0;
					}
					if (repeats.Length*2 <= width)
					{
						writer.Write((byte)'G');
						foreach (ByteRepeat br in repeats)
						{
							writer.Write(br.Chr);
							writer.Write(br.Count);
						}
					}
					else
					{
						writer.Write((byte)'U');
						for (int i = line * width; i < (line + 1) * width; i++)
						{
							writer.Write(dataPtr[i]);
						}
					}
				}
				if (zerosCounter > 0)
				{
					writer.Write((byte)'A');
					writer.Write(zerosCounter);
				}

				writer.Write((byte)27);
				writer.Write((byte)'E');
			}
			return memoryStream.ToArray();
		}

		private static ByteRepeat[] ProcessLine(int start, int width, byte[] data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			List<ByteRepeat> result = new List<ByteRepeat>();
			// A row that starts at or beyond the end of the data yields no runs.
			if (data.Length <= start)
				return result.ToArray();
			byte sym = data[start];
			result.Add(new ByteRepeat(sym));
			for (int i = start+1; i < start+width; i++)
			{
        if (data[i] == sym)
				{
					result[result.Count - 1].Count++;
				}
				else
				{
					result.Add(new ByteRepeat(data[i]));
					sym = data[i];
				}
			}
			return result.ToArray();
		}

		private static unsafe ByteRepeat[] ProcessLine(int start, int width, byte *dataPtr, int dataSize)
		{
			List<ByteRepeat> result = new List<ByteRepeat>();
			if (dataSize <= start)
				return result.ToArray();
			byte sym = dataPtr[start];
			result.Add(new ByteRepeat(sym));
			for (int i = start + 1; i < start + width; i++)
			{
				if (dataPtr[i] == sym)
				{
					result[result.Count - 1].Count++;
				}
				else
				{
					result.Add(new ByteRepeat(dataPtr[i]));
					sym = dataPtr[i];
				}
			}
			return result.ToArray();
		}
	}
}
