using System.Collections.Generic;

namespace Avatar
{
    /// <summary>
    /// The paths of one part type and the index of the one in use.
    /// </summary>
    public class PartList
    {
        public List<string> _listParts = new List<string>();
        public int _iIndex = 0;
    }

    /// <summary>
    /// Where an attach type hangs on the skeleton and how much it is scaled.
    /// </summary>
    public class AttachPart
    {
        public string strBindNode;
        public float fScale = 1.0f;
    }

    /// <summary>
    /// The attach types fed by the files of one attach folder.
    /// </summary>
    public class AttachPath
    {
        public List<string> listTypes = new List<string>();
    }

    /// <summary>
    /// A named preset: part type to path relative to the character's asset folder.
    /// </summary>
    public class AvatarPresent
    {
        public Dictionary<string, string> _dictPart = new Dictionary<string, string>();
    }
}
