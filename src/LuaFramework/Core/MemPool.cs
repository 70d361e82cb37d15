using System.Collections.Generic;

namespace Assets.LuaFramework.Scripts.Game.Manager
{
    /// <summary>
    /// A pool of receive buffers for NetworkManager. It allocates when empty.
    /// </summary>
    public class MemPool
    {
        private Stack<MemBlock> blocks = new Stack<MemBlock>();
        private int nBlockSize;

        public MemPool(int count, int blockSize)
        {
            nBlockSize = blockSize;
            for (int i = 0; i < count; i++)
            {
                blocks.Push(new MemBlock(this, new byte[blockSize], 0));
            }
        }

        public MemBlock getMemBlock()
        {
            MemBlock mb = blocks.Count > 0 ? blocks.Pop() : new MemBlock(this, new byte[nBlockSize], 0);
            mb.setLength(0);
            return mb;
        }

        /// <summary>
        /// Takes back a block of the pool's size; a block of another size (made from a message)
        /// is dropped.
        /// </summary>
        public void recycleMemBlock(MemBlock mb)
        {
            if (mb != null && mb.m_data.Length == nBlockSize)
            {
                blocks.Push(mb);
            }
        }
    }

    /// <summary>
    /// A buffer and the number of bytes of it in use.
    /// </summary>
    public class MemBlock
    {
        public byte[] m_data;
        private int nLength;

        public MemBlock(MemPool pool, byte[] data, int len)
        {
            m_data = data;
            nLength = len;
        }

        public int getLength()
        {
            return nLength;
        }

        public void setLength(int len)
        {
            nLength = len;
        }
    }
}
