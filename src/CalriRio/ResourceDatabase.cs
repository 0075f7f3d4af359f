namespace CalriRio
{
    public class ResourceDatabase : Database<ResourceData>
    {
        /// <summary>
        /// The first record of this type, or null.
        /// </summary>
        public static ResourceData GetData(ResourceType resourceType)
        {
            foreach (var data in DatabaseManager.GetDatas<ResourceData>())
            {
                if (data.resourceType == resourceType)
                {
                    return data;
                }
            }
            return null;
        }
    }
}
