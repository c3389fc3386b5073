using System.Collections.Generic;

namespace NoahServerService.TLS
{
    /// <summary>
    /// Splits netsh output into the blocks it prints one after another, separated by blank lines.
    /// </summary>
    internal static class BlockSplitter
    {
        /// <summary>
        /// Reads the lines from startIndex on; each block is its lines joined with '\n'.
        /// </summary>
        internal static IEnumerable<string> SplitBlocks(string[] lines, int startIndex)
        {
            var block = new List<string>();
            for (int i = startIndex; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length > 0)
                {
                    block.Add(lines[i]);
                }
                else if (block.Count > 0)
                {
                    yield return string.Join("\n", block);
                    block.Clear();
                }
            }

            if (block.Count > 0)
            {
                yield return string.Join("\n", block);
            }
        }
    }
}
