/*
 * SQLite row pairing a process name, which is the primary key, with its definition.
 */
using SQLite.Net.Attributes;

namespace Brironix.VelroDex.Common.Objects
{
    public class ASMProcess
    {
        [PrimaryKey]
        public string ProcessName { get; set; }
        public string ProcessDefinition { get; set; }
    }
}
