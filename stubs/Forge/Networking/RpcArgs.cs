// Stand-in for Forge Networking's RpcArgs and RPCInfo (library absent): the decoded arguments of one remote call, read in order.
using System;

namespace BeardedManStudios.Forge.Networking
{
    public struct RPCInfo
    {
        public NetworkingPlayer SendingPlayer { get; set; }
        public ulong TimeStep { get; set; }
    }

    public struct RpcArgs
    {
        private sealed class Cursor
        {
            public int Next;
        }

        private readonly Cursor cursor;

        public object[] Args { get; private set; }
        public RPCInfo Info { get; private set; }

        public RpcArgs(object[] args, RPCInfo info)
        {
            Args = args;
            Info = info;
            cursor = new Cursor();
        }

        public T GetNext<T>()
        {
            if (Args == null || cursor.Next >= Args.Length)
            {
                throw new IndexOutOfRangeException("No more RPC arguments to read");
            }
            object value = Args[cursor.Next++];
            if (value is T typed)
            {
                return typed;
            }
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
