using System.Collections.Generic;
using System.IO;

namespace Cybelor.EvraRen.Utility
{
	public class RleEncoder
	{
		public static byte[] Encode(byte width, byte height, byte[] data)
		{
			MemoryStream memoryStream = new MemoryStream();

			using (BinaryWriter writer = new BinaryWriter(memoryStream))
			{
				writer.Write((byte)27);
				writer.Write((byte)118);
				writer.Write(height);
				writer.Write(width);

				byte prev = 0;
				byte count = 255;
				List<byte> output = new List<byte>(); //used for pictures output
				bool repeating = false;

				for (int i = 1; i < data.Length; i++)
				{
					byte currentValue = data[i - 1];
					prev = data[i];

					//we are currently in a repeating portion
					if (repeating)
					{
						//current value is repeating, so write it out
						if (currentValue == prev)
						{
							count--;

							//we have hit the repeat counter limit, write it out
							if (count == 128)
							{
								Write(writer, (byte)(count + 1), currentValue);
								count = 255;
								repeating = false;
								output.Clear();
							}
						}
						else
						{
							Write(writer, count, currentValue);
							count = 255;
							output.Clear();
							repeating = false;
						}
					}

					//the previous value is same as current value, write out any pending data
					//and then write out current plus previous
					else if (currentValue == prev)
					{
						Write(writer, count, output);
						count = 255;

						//start repeating
						repeating = true;
					}

					else
					{
						count++;
						output.Add(currentValue);

						//we have reached the picture rle boundary, write it out
						if (count == 127)
						{
							Write(writer, count, output);
							output.Clear();
							count = 255;
						}
					}
				}

				//our current in the repeat buffer, finish it up
				if (repeating)
				{
					Write(writer, count, prev);
				}
				else
				{
					++count;
					output.Add(prev);
					Write(writer, count, output);
				}
			}

			return memoryStream.ToArray();
		}

		private static void Write(BinaryWriter writer, byte counter, byte data)
		{
			writer.Write(counter);
			writer.Write(data);
		}

		private static void Write(BinaryWriter writer, byte counter, List<byte> data)
		{
			if (data.Count == 0)
				return;

			writer.Write(counter);
			writer.Write(data.ToArray());
		}
	}
}
