/*
 * Top-level spool record: identifying and authoring text fields plus the list of its pipe pieces,
 * each holding its own elements.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PRIDALIN.PipeFAB.Library.CadCon.TTXML
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class TTXMLSpool
    {
        private List<TTXMLPiecesOfPipe> piecesOfPipes = new List<TTXMLPiecesOfPipe>();
        public string SpoolId { get; set; }
        public string Version { get; set; }
        public string CreatedBy { get; set; }
        public string CreateDate { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Get-only; the list exists from construction, so pieces are added to it rather than the
        /// list being replaced.
        /// </summary>
        public List<TTXMLPiecesOfPipe> PiecesOfPipes { get { return piecesOfPipes; } }
    }
}
