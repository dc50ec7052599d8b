/*
 * Pairs a socket with an integer id; IsEqual matches only when both the id and the socket object
 * are the same.
 */
using System.Net.Sockets;

namespace VeldaVel
{
    public class SocketAsyncData
    {
        public System.Net.Sockets.Socket s;
        public int nID;

        public SocketAsyncData(System.Net.Sockets.Socket sIn, int nIDIn)
        {
            s = sIn;
            nID = nIDIn;
        }
        
        public bool IsEqual(SocketAsyncData b)
        {
            return nID == b.nID && s == b.s;
        }
    }
}
