/*
 * Holds a stream's category, display name and URL, set once by the constructor.
 */
namespace Radio2MP3Project
{
    public class StreamList
    {
        public StreamList(string category, string name, string url)
        {
            Category = category;
            Name = name;
            Url = url;
        }

        public string Category { get; private set; }

        public string Name { get; private set; }

        public string Url { get; private set; }
    }
}
