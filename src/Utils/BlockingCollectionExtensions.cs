using System.Collections.Concurrent;
using System.Collections.Generic;

namespace DM2WebLib.Utils
{
    public static class BlockingCollectionExtensions
    {
        /// <summary>
        /// A partitioner that takes items out of the collection as they are handed out, so a
        /// parallel loop over it consumes the collection and ends once adding is complete and it is empty.
        /// </summary>
        public static Partitioner<T> GetConsumingPartitioner<T>(this BlockingCollection<T> collection)
        {
            return new BlockingCollectionPartitioner<T>(collection);
        }

        private class BlockingCollectionPartitioner<T> : Partitioner<T>
        {
            private readonly BlockingCollection<T> collection;

            internal BlockingCollectionPartitioner(BlockingCollection<T> collection)
            {
                this.collection = collection;
            }

            public override bool SupportsDynamicPartitions
            {
                get { return true; }
            }

            public override IList<IEnumerator<T>> GetPartitions(int partitionCount)
            {
                IEnumerable<T> dynamicPartitions = GetDynamicPartitions();
                List<IEnumerator<T>> partitions = new List<IEnumerator<T>>(partitionCount);
                for (int i = 0; i < partitionCount; i++)
                {
                    partitions.Add(dynamicPartitions.GetEnumerator());
                }
                return partitions;
            }

            public override IEnumerable<T> GetDynamicPartitions()
            {
                return collection.GetConsumingEnumerable();
            }
        }
    }
}
