/*
 * Converts a serialized XML document from the 502 format to the 500 format. Convert loads the
 * bytes into one XDocument with its default namespace set to EXP502Namespace.Namespace, then
 * changes that document in place through a fixed chain of private steps before serializing it
 * back. The steps delete elements, fold additional-mask data into benchmark elements, replace
 * certain status values and rewrite root attributes. The folding step relies on a
 * constructor-filled dictionary that maps a parent element name to the name of its status element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace Privevex.Noah.ActionConverters
{
    internal class Converter502To500
    {
        /// <summary>
        /// Keys and values are local names. A parent missing from the map leaves the status target
        /// null, so every name comparison against it fails and no status element is found.
        /// </summary>
        private readonly Dictionary<string, string> _statusNameDictionary;
        #region Conversion entry point

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal byte[] Convert(byte[] publicData)
        {
            // All later steps match elements by LocalName only, so they still find elements after
            // the namespace change.
            XDocument doc =
                XDocumentUtils.UpdateDefaultNamespace(XDocumentUtils.GetXDocument(publicData), EXP502Namespace.Namespace);
            Delete502Elements(doc);
            // Must run before Update502EnumValues. Otherwise status values copied in here would
            // escape the NotApplicable remapping.
            ComplexUpdates502Elements(doc);
            Update502EnumValues(doc);
            UpdateRootElementAttributes(doc);
            UpdateRootNameSpaces(doc);
            // DisableFormatting writes the document without added indentation or line breaks.
            return XDocumentUtils.GetByteArray(doc, SaveOptions.DisableFormatting);

        }
        #endregion

        #region Private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Delete502Elements(XDocument doc)
        {
            // Each name is removed wherever it occurs at any depth, regardless of namespace.
            // Repeating a name just runs a query that finds nothing.
            foreach (string removeElementName in new[]
                                                 {
                                                     "AdaptiveParameter",
                                                     "SFOAEThresholdOrDPOAEPrimaryToneLevel",
                                                     "NumberOfOAEStimuli",
                                                     "NumberOfOAEReflections",
                                                     "NumberOfOAEStimuli",
                                                     "OAEStatus",
                                                     "OAESweepValues",
                                                     "SffepStatus"
                                                 })
            {
                // The LINQ to XML Remove extension copies the matches to a list before removing
                // them. This makes it legal to delete while the Descendants query is the source.
                doc.Descendants().Where(p => p.Name.LocalName == removeElementName).Remove();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComplexUpdates502Elements(XDocument doc)
        {
            //Step 1: Find element 'BenchmarkAdditionalMaskLevels' to gather data to create/Update additional masking
            foreach (XElement element in doc.Descendants().Where(e=>e.Name.LocalName == "BenchmarkAdditionalMaskLevels"))
            {
                // Each BenchmarkAdditionalMaskLevels element yields one point. Fields whose child
                // element is absent stay null, and that null drives the keep, remove or create
                // choices downstream.
                var additionalMaskingPoint = new AdditionalMaskingPoint();
                // Searches all depths. If a child name occurs twice, the later value overwrites
                // the earlier one; for example, X1 values 40 then 45 leave 45.
                foreach (var descendant in element.Descendants())
                {
                    if (descendant.Name.LocalName == "BenchmarkAdditionalMaskLevelX1")
                        additionalMaskingPoint.AdditionalStimulusLevel = descendant.Value;
                    if (descendant.Name.LocalName == "BenchmarkAdditionalMaskLevelGroup")
                        additionalMaskingPoint.AdditionalMaskingLevel = descendant.Value;
                    if (descendant.Name.LocalName == "BenchmarkAdditionalMaskLevelGroupStatus")
                        additionalMaskingPoint.AdditionalMaskingPointStatus = descendant.Value;

                }
                // This edits siblings of the element, not the element itself. The source elements
                // are dropped only afterwards, in the separate removal below.
                AddorUpdateAdditionalMaskingData(element, additionalMaskingPoint);
            }

            //Step 2: Remove all 'BenchmarkAdditionalMaskLevels' element
            doc.Descendants().Where(e => e.Name.LocalName == "BenchmarkAdditionalMaskLevels").Remove();
        }
        /// <summary>
        /// Copies one point onto the benchmark elements under the same parent. It overwrites the
        /// stimulus level, sets, removes or inserts the masking level, and overwrites the status
        /// element named in _statusNameDictionary.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddorUpdateAdditionalMaskingData(XElement element, AdditionalMaskingPoint additionalMaskingPoint)
        {
            // Step 1: find the parent element which is status element.
            if (element.Parent == null) return;
            string parentElement = element.Parent.Name.LocalName;
            string statusTargetElement;
            _statusNameDictionary.TryGetValue(parentElement, out statusTargetElement);
            // Descendants returns a lazy query rather than an IList, so the ToList branch yields a
            // snapshot. Elements inserted below are not in it, and removed ones stay in it.
            var elements = element.Parent.Descendants() as IList<XElement> ?? element.Parent.Descendants().ToList();

            //Update benchmark element for  AdditionalStimulusLevel
            var benchmarkStimulusLevel = elements.SingleOrDefault(x => x.Name.LocalName == "BenchmarkStimulusLevel");
            // SingleOrDefault throws InvalidOperationException if the parent holds more than one
            // BenchmarkStimulusLevel. The same applies to the later single-element lookups.
            if (benchmarkStimulusLevel != null)
            {
                // A missing additional stimulus level leaves the existing value untouched.
                if (additionalMaskingPoint.AdditionalStimulusLevel != null)
                    benchmarkStimulusLevel.SetValue(additionalMaskingPoint.AdditionalStimulusLevel);
            }
            var benchmarkMaskingLevel = elements.SingleOrDefault(x => x.Name.LocalName == "BenchmarkMaskingLevel");
            if (benchmarkMaskingLevel != null)
            {
                // A point without a group level deletes the existing masking level instead of
                // leaving stale data.
                if (additionalMaskingPoint.AdditionalMaskingLevel != null)
                    benchmarkMaskingLevel.SetValue(additionalMaskingPoint.AdditionalMaskingLevel);
                else
                {
                    // If the additional masking point value does not exist, remove the element
                    benchmarkMaskingLevel.Remove();
                }
                
             }
            else
            {
                // Create or Update BenchmarkMaskingLevel to confirm
                // xsd schema "An instance document can contain no more than one element of this type (“BenchmarkMaskingLevel”)"
                var previousSibling = elements.FirstOrDefault(i => i.Name.LocalName == statusTargetElement);
                // The first choice of position is directly before the parent's status element.
                if (previousSibling != null)
                {
                    // With a null masking level, the XElement constructor creates an empty
                    // BenchmarkMaskingLevel element.
                    previousSibling.AddBeforeSelf(new XElement(element.GetDefaultNamespace() + "BenchmarkMaskingLevel", additionalMaskingPoint.AdditionalMaskingLevel));
                }
                else
                {
                    // Fallback order is after BenchmarkStimulusLevelX2, then after
                    // BenchmarkStimulusLevel. If none of the three anchors exists, nothing is
                    // inserted.
                    previousSibling = elements.FirstOrDefault(i => i.Name.LocalName == "BenchmarkStimulusLevelX2");
                    if (previousSibling != null)
                    {
                        previousSibling.AddAfterSelf(new XElement(element.GetDefaultNamespace() + "BenchmarkMaskingLevel", additionalMaskingPoint.AdditionalMaskingLevel));
                    }
                    else
                    {
                        previousSibling = elements.FirstOrDefault(i => i.Name.LocalName == "BenchmarkStimulusLevel");
                        if (previousSibling != null)
                            previousSibling.AddAfterSelf(new XElement(element.GetDefaultNamespace() + "BenchmarkMaskingLevel", additionalMaskingPoint.AdditionalMaskingLevel));

                    }

                }
            }

            // UpdateStatus value
            var updateStatus = elements.SingleOrDefault(x => x.Name.LocalName == statusTargetElement);
            // Both the status element and a captured status value are needed. A missing group
            // status keeps the existing status text.
            if (updateStatus != null && additionalMaskingPoint.AdditionalMaskingPointStatus != null)
            {
                updateStatus.SetValue(additionalMaskingPoint.AdditionalMaskingPointStatus);
            }
        }
        /// <summary>
        /// Only attributes already on the root are overwritten with fixed 500-format values.
        /// Missing ones are not added.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRootElementAttributes(XDocument doc)
        {
            if (doc.Root == null) return;
            // The list copy lets the loop run over a fixed set of attributes even though their
            // values change inside it.
            foreach (XAttribute attribute in doc.Root.Attributes().ToList())
            {
                if (attribute.Name.LocalName.Equals("SourceVersion"))
                {
                    attribute.SetValue("4.5.0.0");
                }
                else if (attribute.Name.LocalName.Equals("HearingAidSettingsType"))
                {
                    attribute.SetValue("HearingAidSettingsStorageType");
                }
                else if (attribute.Name.LocalName.Equals("ProductVersion"))
                {
                    attribute.SetValue("5.00.03.01");
                }
                else if (attribute.Name.LocalName.Equals("FileFormat"))
                {
                    attribute.SetValue("500");
                }
                else if (attribute.Name.LocalName.Equals("DataFormat"))
                {
                    attribute.SetValue("500");
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRootNameSpaces(XDocument doc)
        {
            if (doc.Root == null) return;
            // The copy is required here because attributes are removed during iteration, which
            // would break a live Attributes() enumeration.
            foreach (XAttribute attribute in doc.Root.Attributes().ToList())
            {
                if (attribute.Name.LocalName.Equals("SourceNamespace"))
                {
                    attribute.Remove();
                }
            }
        }
        /// <summary>
        /// Replaces listed status values with NotApplicable in two element types. Other values pass
        /// through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Update502EnumValues(XDocument doc)
        {
            var updatableElements = new[]
                                      {
                                          "BenchmarkMaskingStatus",
                                          "AdaptiveReferenceCheckMaskingStatus"
                                      };

            var updatableEnumValues = new[]
            {
              "NoOAEResponsePresentButThresholdUnclear",
              "HighestOAEStimulusLevelReachedWithoutResponse",
              "LowestOAEStimulusLevelReachedWithoutResponse",
              "SFOAEResponsePresentButThresholdUnclear",
              "ResponseMaskedByStimulus",
              "ResponseMaskedByTrace",
              "NoABRResponsePresentButThresholdUnclear",
              "HighestABRStimulusLevelReachedWithoutResponse",
              "LowestABRStimulusLevelReachedWithoutResponse",
              "ResponseNotPresent"
            };
            foreach (string updateElementName in updatableElements)
            {
  
                // Matches at any depth and in any namespace. Value is the element's full
                // concatenated text.
                foreach (XElement paramElement in doc.Descendants().Where(p => p.Name.LocalName == updateElementName))
                {
                    // Whole-string, case-sensitive match. For example, "ResponseNotPresent"
                    // becomes NotApplicable, while "responsenotpresent" is kept as is.
                    if
                        (updatableEnumValues.Contains(paramElement.Value))
                    {
                        paramElement.SetValue("NotApplicable");
                    }
                }
            }
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Converter502To500()
        {
            // Three parents share BenchmarkTraceStatus. Any parent not listed gets no status
            // update and takes the X2 or StimulusLevel fallback when inserting.
            _statusNameDictionary = new Dictionary<string, string>
                                        {
                                            {"SffepSweeps", "BenchmarkTraceStatus"},
                                            {"Trace", "BenchmarkTraceStatus"},
                                            {"ABRThreshold", "BenchmarkTraceStatus"},
                                            {"Oae", "OAESweepsStatus"},
                                            {"SFOAEPresentButThresholdUnclear","SFOAESweepsStatus"}
            
                                        };
        }
    }
}
