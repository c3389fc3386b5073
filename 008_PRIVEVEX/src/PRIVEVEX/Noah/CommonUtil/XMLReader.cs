/*
 * Reads an XML file of file hashes into a table shared through one lazily created reader. ReadXML
 * collects each record's child element texts in order and hands them to ConvertToHash, which keys
 * HashList by HashFunction.ComputeStringHash of the first text and stores the second text as the
 * value. HashList stays null until ReadXML runs.
 */
using System;
using System.Collections;
using System.Xml;

namespace PRIVEVEX.Noah.CommonUtil
{
    class XMLReader
    {
        private static XMLReader m_object = null;
        private Hashtable hashlist = null;

        /// <summary>
        /// Class object variable.
        /// </summary>
        public Hashtable HashList { get { return hashlist; } }

        /// <summary>
        /// Instance.
        /// </summary>
        /// <returns></returns>
        public static XMLReader GetInstance()
        {
            if (m_object == null)
            {
                m_object = new XMLReader();
            }
            return m_object;
        }

        /// <summary>
        /// Reading xml file
        /// </summary>
        /// <returns></returns>
        public bool ReadXML()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.Load(FileDictionaryPath.XmlPath);
            // Selects the root element only if it is named File_Hashes; its children are records
            // and their element children are fields.
            XmlNodeList nodelist = xmldoc.SelectNodes("File_Hashes");
            ArrayList arrlist = new ArrayList();
            ArrayList arrlisttemp = new ArrayList();

            foreach (XmlNode xmlnode in nodelist)
            {
                XmlNodeList xmlnodelist = xmlnode.ChildNodes;

                foreach (XmlNode samplenode in xmlnodelist)
                {
                    XmlElement xmlelement = (XmlElement)samplenode;
                    XmlNodeList childlist = xmlelement.ChildNodes;

                    foreach (XmlElement subNode in childlist)
                    {
                        arrlisttemp.Add(subNode.InnerText);
                    }

                    // A copy is needed because arrlisttemp is cleared below and reused; storing it
                    // directly would leave every record pointing at one emptied list.
                    ArrayList data = new ArrayList();
                    foreach (string str in arrlisttemp)
                    {
                        data.Add(str);
                    }
                    arrlist.Add(data);
                    arrlisttemp.Clear();
                }
            }

            ConvertToHash(arrlist);
            return true;
        }

        /// <summary>
        /// Converting array list to hash table.
        /// </summary>
        /// <param name="arr"></param>
        private void ConvertToHash(ArrayList arr)
        {
            // Each call replaces the table, so an empty file yields an empty table rather than
            // null.
            hashlist = new Hashtable();

            if (arr.Count > 0)
            {
                for (int i = 0; i < arr.Count; i++)
                {
                    try
                    {
                        ArrayList tempArray = (ArrayList)arr[i];
                        // Keys are the uint hash widened to Int64, so lookups must use a long. A
                        // record with fewer than two fields, or a hash already present, throws and
                        // is skipped, so the first record wins.
                        hashlist.Add(Convert.ToInt64(HashFunction.ComputeStringHash(Convert.ToString(tempArray[0]))), tempArray[1]);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }
}
