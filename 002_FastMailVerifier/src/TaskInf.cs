/*
 * Holds a task's id, a TimeSpan, a list index and an address in public fields, filled by the
 * constructor but writable afterwards.
 */
using System;

namespace FastMailVerifier
{
    public class TaskInf
    {
        public int TaskID;
        public TimeSpan Old;
        public int ListIndex;
        public string Address;

        public TaskInf(int taskID, TimeSpan old, int listIndex, string address)
        {
            TaskID = taskID;
            Old = old;
            ListIndex = listIndex;
            Address = address;
        }
    }
}
