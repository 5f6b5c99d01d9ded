/*
 * Value pair that links a list index to its verification result.
 */
using System;

namespace FastMailVerifier
{
    public struct TaskInfo
    {
        public int Index;
        public ResultsEnum result;
    }
}
