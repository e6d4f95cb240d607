/*
 * Holds one AI teaching-aid interaction: the values read from a PowerPoint add-in shape's tag,
 * plus the live shape they came from. The constructor and ClearData reset every field to an
 * "unloaded" marker.
 */
using Microsoft.Office.Interop.PowerPoint;

namespace Rain.AIAssistant
{
    /// <summary>
    /// 由ppt.AICanvasAddon的tag转化而来的AI教具bean
    /// </summary>
    public class AIInteraction
    {
        /*
         * 运行时，AI Canvas Add-on中的数据
         */
        internal Shape _shape;
        public string shape_id;

        /*
         * 交互教具中的原始数据
         */
        public ulong tag_id;
        public string interaction_id;
        public InteractionType interaction_type;
        public int button_style;

        public EnvironmentId env_id;

        public string agent_id;
        
        public AIInteraction()
        {
            ClearData();
        }

        /**
         * 清空当前加载的数据
         */
        public void ClearData()
        {
            _shape = null;
            shape_id = null;
            tag_id = 0;
            interaction_id = null;
            interaction_type = InteractionType.None;
            button_style = -1;
            env_id = EnvironmentId.UNKNOWN;

            // agent_id marks "unloaded" with the string "-1", while the other string fields use
            // null.
            agent_id = "-1";
        }
    }
}
