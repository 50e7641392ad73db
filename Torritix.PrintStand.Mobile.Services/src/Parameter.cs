/*
 * Plain holders for request parameters. Parameter pairs a name with a value and type and prints as
 * "name=value". FileParameter describes an upload whose bytes come from a Writer callback that
 * writes onto a stream.
 */
using System;

namespace Torritix.PrintStand.Mobile.Services
{
	public class Parameter
	{        
		public string Name { get; set; }
		public object Value { get; set; }
        public ParameterType Type { get; set; }

		public Parameter()
		{
		}
        public override string ToString()
        {
            return String.Format("{0}={1}", Name, Value);
        }
	}

    public class FileParameter
    {
        public long ContentLength { get; set; }
        public Action<System.IO.Stream> Writer { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The Writer closure captures the array and writes all of it. ContentLength is fixed from
        /// the array length at creation, so a null array throws here.
        /// </summary>
        public static FileParameter Create(string name, byte[] data, string filename, string contentType)
        {
            long dataLength = data.Length;
            return new FileParameter
            {
                Writer = (s) => s.Write(data, 0, data.Length),
                FileName = filename,
                ContentType = contentType,
                ContentLength = dataLength,
                Name = name
            };
        }
        /// <summary>
        /// Leaves ContentType null.
        /// </summary>
        public static FileParameter Create(string name, byte[] data, string filename)
        {
            return Create(name, data, filename, null);
        }
    }

}
