// Stand-in for the product's Welririx.Core.BatchProcessing batch servers (table batchprocessing.server).
namespace Welririx.Core.BatchProcessing
{
    /// <summary>A batch server that runs scheduled tasks.</summary>
    public interface IServer
    {
        int ServerKey { get; set; }
    }

    /// <summary>A batch server, by key.</summary>
    public class Server : IServer
    {
        /// <summary>Key of the server; 0 or 1 means no record.</summary>
        public int ServerKey { get; set; }
    }
}
