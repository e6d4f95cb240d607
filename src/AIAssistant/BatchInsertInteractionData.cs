/*
 * Holds a batch payload: an operation string plus a list of insert items that starts empty, never
 * null.
 */
namespace Rain.AIAssistant
{
    using System.Collections.Generic;
    public class BatchInsertInteractionData
    {
        public string op;
        public List<InsertInteractionItem> data;

        public BatchInsertInteractionData()
        {
            op = null;
            data = new List<InsertInteractionItem>();
        }
    }
}
