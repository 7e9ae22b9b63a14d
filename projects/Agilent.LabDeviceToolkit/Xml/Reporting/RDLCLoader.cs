/*
 * Builds localized RDLC report definitions for a LocalReport and reshapes their XML to fit the
 * number of plots and table columns at hand. LocalizeAndAdoptReportTemplates drives the flow. It
 * fetches each template through RDLCManipulator, using the report resource manager plus the
 * Strings resource manager, optionally rewrites it, and then loads it as the main report or as a
 * named subreport. The rewriting helpers take a template element already in the document, such as
 * a subreport, table cell, field, column or chart series. They remove the existing copies and
 * append one adjusted clone per plot or column, wired to RDL expressions such as =Fields!X1.Value.
 * Each helper edits the XmlDocument it receives in place and returns that same instance, so every
 * document is reshaped before it is handed to a load call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml;

using Microsoft.Reporting.WinForms;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
	/// <summary>
	/// Static helpers only; the class holds no state, so every method works purely on the
	/// XmlDocument or element passed in.
	/// </summary>
	class RDLCLoader
	{
		/// <summary>
		/// Uses the report templates from ReportResources; the overload below lets callers supply
		/// their own resource manager.
		/// </summary>
		static private XmlDocument LocalizeReportTemplate(String reportResourceName)
		{
			return LocalizeReportTemplate(ReportResources.ResourceManager, reportResourceName);
		}

		/// <summary>
		/// Report XML comes from resourceManager, while localized text always comes from
		/// Strings.ResourceManager.
		/// </summary>
		static internal XmlDocument LocalizeReportTemplate(ResourceManager resourceManager, String reportResourceName)
		{
			return RDLCManipulator.GetLocalizedReportTemplate(resourceManager, Strings.ResourceManager, reportResourceName);
		}

		/// <summary>
		/// Shorthand for the overload below with ReportResources as the template source.
		/// </summary>
		static internal void LocalizeAndLoadReportTemplate(LocalReport localReport, String reportResourceName, String strResName, Boolean isMainReport)
		{
			LocalizeAndLoadReportTemplate(ReportResources.ResourceManager, localReport, reportResourceName, strResName, isMainReport);
		}

		/// <summary>
		/// strResName is only used for subreports, where it is the name the main report refers to;
		/// for the main report it is ignored.
		/// </summary>
		public static void LocalizeAndLoadReportTemplate(ResourceManager resourceManager, LocalReport localReport, String reportResourceName, String strResName, Boolean isMainReport)
		{
			XmlDocument reportDoc = RDLCManipulator.GetLocalizedReportTemplate(resourceManager, Strings.ResourceManager, reportResourceName);
			if (isMainReport)
			{
				RDLCManipulator.LoadReportDefinition(localReport, reportDoc);
			}
			else
			{
				RDLCManipulator.LoadSubreportDefinition(localReport, reportDoc, strResName);
			}
		}

		/// <summary>
		/// Loads the whole report set in one pass: the main report first, then each subreport under
		/// its fully qualified .rdlc name. numberOfPlots sizes the signals overview, and
		/// numberOfTableColumns decides how many table-chart variants are generated.
		/// </summary>
		static internal void LocalizeAndAdoptReportTemplates(LocalReport localReport, int numberOfPlots, int numberOfTableColumns)
		{
			// Clears the embedded resource name before a definition is loaded from an XmlDocument
			// below.
			localReport.ReportEmbeddedResource = null;
			XmlDocument reportDoc;
			reportDoc = LocalizeReportTemplate("ReportTests");
			// Only the main report gets its page size from settings; subreports are loaded as
			// their templates define them.
			RDLCManipulator.UpdateReportUsingPageSizeFromSettings(reportDoc);
			RDLCManipulator.LoadReportDefinition(localReport, reportDoc);
			LocalizeAndLoadReportTemplate(localReport, "ReportSummary", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportSummary.rdlc", false);
			LocalizeAndLoadReportTemplate(localReport, "ReportLimits", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportLimits.rdlc", false);
			LocalizeAndLoadReportTemplate(localReport, "ReportNamedvalues", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportNamedvalues.rdlc", false);
			LocalizeAndLoadReportTemplate(localReport, "ReportResults", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportResults.rdlc", false);
			reportDoc = LocalizeReportTemplate("ReportSignals");
			// Turns the single subreport placeholder in the signals template into numberOfPlots
			// placeholders that point at ReportSignalChartWith1Signal.rdlc,
			// ReportSignalChartWith2Signal.rdlc and so on.
			reportDoc = AdoptSignalsReportToNumberOfPlots(reportDoc, "ReportSignals", numberOfPlots, "Agilent.LabDeviceToolkit.Xml.Reporting.ReportSignals.rdlc", "Agilent.LabDeviceToolkit.Xml.Reporting.ReportSignalChartWith{0}Signal.rdlc");
			RDLCManipulator.LoadSubreportDefinition(localReport, reportDoc, "Agilent.LabDeviceToolkit.Xml.Reporting.ReportSignals.rdlc");
			LocalizeAndLoadReportTemplate(localReport, "ReportSteps", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportSteps.rdlc", false);
			// This one localized document is reused by every pass of the loop below and is not
			// reloaded between passes.
			reportDoc = LocalizeReportTemplate("ReportTableChart");
			// With zero or negative columns no table-chart variant is built.
			if (numberOfTableColumns > 0)
			{
				// Runs i from 1 to numberOfTableColumns inclusive. For 3 columns it produces the
				// With1, With2 and With3 variants, matching the placeholders the tables report
				// creates below.
				for (int i = 1; i < numberOfTableColumns + 1; i++)
				{
					// reportDoc2 is the same instance as reportDoc, rewritten for i columns; it is
					// loaded under its per-count name in the same pass, before the next pass
					// rewrites it.
					XmlDocument reportDoc2 = AdoptTableChartReportToNumberOfColumns(reportDoc, "ReportTableChart", i, string.Format("Agilent.LabDeviceToolkit.Xml.Reporting.ReportTableChartWith{0}Columns.rdlc", i));
					RDLCManipulator.LoadSubreportDefinition(localReport, reportDoc2, string.Format("Agilent.LabDeviceToolkit.Xml.Reporting.ReportTableChartWith{0}Columns.rdlc", i));
				}
			}
			reportDoc = LocalizeReportTemplate("ReportTables");
			// Creates one placeholder per column count, each referencing a
			// ReportTableChartWith{i}Columns.rdlc name loaded by the loop above.
			reportDoc = AdoptTablesReportToNumberOfColumns(reportDoc, "ReportTables", numberOfTableColumns, "Agilent.LabDeviceToolkit.Xml.Reporting.ReportTables.rdlc", "Agilent.LabDeviceToolkit.Xml.Reporting.ReportTableChartWith{0}Columns.rdlc");
			RDLCManipulator.LoadSubreportDefinition(localReport, reportDoc, "Agilent.LabDeviceToolkit.Xml.Reporting.ReportTables.rdlc");
			LocalizeAndLoadReportTemplate(localReport, "ReportValues", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportValues.rdlc", false);
			LocalizeAndLoadReportTemplate(localReport, "ReportLoglines", @"Agilent.LabDeviceToolkit.Xml.Reporting.ReportLoglines.rdlc", false);
		}

		/// <summary>
		/// Rebuilds one band (Header, Details or Footer) of the named table so that it has
		/// numberOfColumns cells. Each new cell is a clone of the band's first cell. textBoxCount
		/// is shared by reference across calls so textbox names keep counting up from band to band.
		/// </summary>
		static private XmlDocument UpdateTableChartReportTableCells(XmlDocument reportDoc, XmlNamespaceManager nsmgr, int numberOfColumns, String tableName, String tableBand, String textBoxValueFormat, ref int textBoxCount)
		{
			// create the table band textboxes
			XmlElement tableCells = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Table[@Name=""" + tableName + @"""]/nm:" + tableBand + @"/nm:TableRows/nm:TableRow/nm:TableCells", nsmgr) as XmlElement;
			if (tableCells != null)
			{
				// The template cell is captured before RemoveAll, because clearing the parent
				// detaches it; the detached element can still be cloned.
				XmlElement tableCell = tableCells.SelectSingleNode(@"//nm:Table[@Name=""" + tableName + @"""]/nm:" + tableBand + @"/nm:TableRows/nm:TableRow/nm:TableCells/nm:TableCell", nsmgr) as XmlElement;
				if (tableCell != null)
				{
					tableCells.RemoveAll();
					// Cell i gets its Value from textBoxValueFormat with i. With the header format
					// and 3 columns, the values are =Fields!ColumnName0.Value through
					// =Fields!ColumnName2.Value, and with a count starting at 0 the textboxes are
					// named textbox0 to textbox2.
					for (int i = 0; i < numberOfColumns; i++)
					{
						XmlElement newTableCell = tableCell.CloneNode(true) as XmlElement;
						XmlElement textBox = newTableCell.SelectSingleNode(@"//nm:Textbox", nsmgr) as XmlElement;
						if (textBox != null)
						{
							// The name is not culture-formatted, but an integer index has no
							// culture-specific form here.
							String newName = String.Format("textbox{0}", textBoxCount);
							textBox.SetAttribute("Name", newName);
							textBoxCount++;
							XmlElement defaultName = textBox.SelectSingleNode(@"//rd:DefaultName", nsmgr) as XmlElement;
							if (defaultName != null)
							{
								defaultName.InnerText = newName;
							}
							XmlElement value = textBox.SelectSingleNode(@"//nm:Value", nsmgr) as XmlElement;
							if (value != null)
							{
								// An empty format, as the footer uses, leaves every footer cell's
								// value empty.
								value.InnerText = String.Format(CultureInfo.InvariantCulture, textBoxValueFormat, i);
							}
						}
						tableCells.AppendChild(newTableCell);
					}
				}
			}
			return reportDoc;
		}
		/// <summary>
		/// Resizes the TABLEDATA dataset to numberOfColumns pairs of fields, ColumnName0..n-1 and
		/// Column0..n-1. These are the names the header and detail textboxes refer to. Each group
		/// is rebuilt only if its index-0 field exists to serve as the template.
		/// </summary>
		static private XmlDocument UpdateTableChartReportDataSet(XmlDocument reportDoc, XmlNamespaceManager nsmgr, int numberOfColumns)
		{
			// create 'DataSet' fields
			XmlElement fields = reportDoc.DocumentElement.SelectSingleNode(@"//nm:DataSet[@Name=""Agilent_LabDeviceToolkit_Xml_Reporting_TABLEDATA""]/nm:Fields", nsmgr) as XmlElement;
			if (fields != null)
			{
				XmlElement field = fields.SelectSingleNode(@"//nm:Field[@Name=""ColumnName0""]", nsmgr) as XmlElement;
				if (field != null)
				{
					// IsMatch finds the pattern anywhere in the name, so ColumnName0 and
					// ColumnName12 are both removed; the template held in field has already been
					// captured.
					Regex reg = new Regex(@"ColumnName\d");
					// Walks the children backwards so that removing a child does not shift the
					// indices still to be visited.
					for (int i = fields.ChildNodes.Count - 1; i > -1; i--)
					{
						XmlElement child = fields.ChildNodes[i] as XmlElement;
						if (reg.IsMatch(child.GetAttribute("Name")))
						{
							fields.RemoveChild(child);
						}
					}
					for (int i = 0; i < numberOfColumns; i++)
					{
						XmlElement newField = field.CloneNode(true) as XmlElement;
						String fieldName = String.Format(CultureInfo.InvariantCulture, "ColumnName{0}", i);
						newField.SetAttribute("Name", fieldName);
						XmlElement dataField = newField.SelectSingleNode(@"//nm:DataField", nsmgr) as XmlElement;
						if (dataField != null)
						{
							dataField.InnerText = fieldName;
						}
						fields.AppendChild(newField);
					}
				}
				// The template is looked up again after the ColumnName pass; the pattern Column\d
				// does not match ColumnName fields, so those are left alone.
				field = fields.SelectSingleNode(@"//nm:Field[@Name=""Column0""]", nsmgr) as XmlElement;
				if (field != null)
				{
					Regex reg = new Regex(@"Column\d");
					for (int i = fields.ChildNodes.Count - 1; i > -1; i--)
					{
						XmlElement child = fields.ChildNodes[i] as XmlElement;
						if (reg.IsMatch(child.GetAttribute("Name")))
						{
							fields.RemoveChild(child);
						}
					}
					for (int i = 0; i < numberOfColumns; i++)
					{
						XmlElement newField = field.CloneNode(true) as XmlElement;
						String fieldName = String.Format(CultureInfo.InvariantCulture, "Column{0}", i);
						newField.SetAttribute("Name", fieldName);
						XmlElement dataField = newField.SelectSingleNode(@"//nm:DataField", nsmgr) as XmlElement;
						if (dataField != null)
						{
							dataField.InnerText = fieldName;
						}
						fields.AppendChild(newField);
					}
				}
			}
			return reportDoc;
		}

		/// <summary>
		/// Reshapes the table-chart template to show numberOfColumns columns. The dataset fields
		/// are rebuilt first, then the header, detail and footer cells with one running textbox
		/// counter, then the column definitions. reportTemplateResourceName and reportTargetName
		/// are not read.
		/// </summary>
		static internal XmlDocument AdoptTableChartReportToNumberOfColumns(XmlDocument reportDoc, String reportTemplateResourceName, int numberOfColumns, String reportTargetName)
		{
			XmlNamespaceManager nsmgr = RDLCManipulator.CreateXmlNamespaceManager(reportDoc.NameTable);
			// create 'DataSet' fields
			reportDoc = UpdateTableChartReportDataSet(reportDoc, nsmgr, numberOfColumns);
			// Starts at 0 so that header, detail and footer textboxes get consecutive names from
			// textbox0; with 3 columns they run up to textbox8.
			int count = 0;
			// create 'table1' header textboxes
			reportDoc = UpdateTableChartReportTableCells(reportDoc, nsmgr, numberOfColumns, "table1", "Header", "=Fields!ColumnName{0}.Value", ref count);
			// create 'table1' detail textboxes
			reportDoc = UpdateTableChartReportTableCells(reportDoc, nsmgr, numberOfColumns, "table1", "Details", "=Fields!Column{0}.Value", ref count);
			// create 'table1' footer textboxes
			reportDoc = UpdateTableChartReportTableCells(reportDoc, nsmgr, numberOfColumns, "table1", "Footer", "", ref count);
			// create 'table1' column definition
			XmlElement columns = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Table[@Name=""table1""]/nm:TableColumns", nsmgr) as XmlElement;
			if (columns != null)
			{
				XmlElement column = columns.SelectSingleNode(@"//nm:TableColumn", nsmgr) as XmlElement;
				if (column != null)
				{
					columns.RemoveAll();
					// Total width comes from the first Width element anywhere in the document,
					// with 5.85in as the fallback when there is none.
					XmlElement width = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Width", nsmgr) as XmlElement;
					double widthValue = 5.85;
					String widthUnit = "in";
					if (width != null)
					{
						SplitValueAndUnit(width.InnerText, CultureInfo.InvariantCulture, out widthValue, out  widthUnit);
					}
					// The width is shared equally among the columns: a 6in total with 4 columns
					// gives 1.5in each. With 0 columns the division yields infinity, but the loop
					// below adds no column.
					widthValue = widthValue / numberOfColumns;
					for (int i = 0; i < numberOfColumns; i++)
					{
						XmlElement newColumn = column.CloneNode(true) as XmlElement;
						XmlElement newWidth = newColumn.SelectSingleNode(@"//nm:Width", nsmgr) as XmlElement;
						if (newWidth != null)
							newWidth.InnerText = String.Format(CultureInfo.InvariantCulture, "{0}{1}", widthValue, widthUnit);

						columns.AppendChild(newColumn);
					}
				}
			}
			return reportDoc;
		}

		/// <summary>
		/// Replaces every Subreport element in the tables report with numberOfColumns copies of the
		/// first one. Copy i is named SubreportTableChartWith{i}Columns, points at
		/// signalChartReportNamePattern formatted with i, and is hidden unless the data's
		/// ColumnCount equals i. Only the first Subreport's parent receives the copies.
		/// </summary>
		static internal XmlDocument AdoptTablesReportToNumberOfColumns(XmlDocument reportDoc, String reportTemplateResourceName, int numberOfColumns, String reportTargetName, String signalChartReportNamePattern)
		{
			if (reportDoc != null)
			{
				// get the subreport placeholder to be duplicated
				XmlNodeList nodes = reportDoc.GetElementsByTagName("Subreport");
				if (nodes.Count > 0)
				{
					// The first placeholder is cloned before the removal loop so it survives as
					// the template.
					XmlElement original = nodes[0].CloneNode(true) as XmlElement;
					XmlNode rootNode = nodes[0].ParentNode;
					// remove the subreport placeholders
					for (int i = nodes.Count - 1; i > -1; i--)
					{
						rootNode.RemoveChild(nodes[i]);
					}
					// create the subreport placeholders for the tables
					for (int i = 1; i < (numberOfColumns + 1); i++)
					{
						XmlElement subreport = original.CloneNode(true) as XmlElement;
						rootNode.AppendChild(subreport);
						subreport.SetAttribute("Name", String.Format(CultureInfo.InvariantCulture, "SubreportTableChartWith{0}Columns", i));
						// configure visibility
						XmlNodeList visibilityNodes = subreport.GetElementsByTagName("Visibility");
						if (visibilityNodes.Count > 0)
						{
							// The element is created in the 2005 report-definition namespace so it
							// sits in the same namespace as the surrounding RDL elements.
							XmlElement newChild = subreport.OwnerDocument.CreateElement("Hidden", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
							// InnerXml decodes the entities into the <> operator. For i = 2 the
							// result is =Fields!ColumnCount.Value <> 2, so at run time only the
							// placeholder whose number equals ColumnCount is shown.
							newChild.InnerXml = @"=Fields!ColumnCount.Value &lt;&gt; " + i.ToString();
							// Swaps out the first child of Visibility, which in the template is
							// expected to be its existing Hidden expression.
							visibilityNodes[0].ReplaceChild(newChild, visibilityNodes[0].FirstChild);
						}
						// configure report name
						XmlNodeList reportNameNodes = subreport.GetElementsByTagName("ReportName");
						if (reportNameNodes.Count > 0)
						{
							reportNameNodes[0].InnerText = String.Format(CultureInfo.InvariantCulture, signalChartReportNamePattern, i);
						}
					}
				}
			}
			return reportDoc;
		}

		/// <summary>
		/// Works like the tables variant above, but keyed to plots. Copy i is named
		/// SubreportChartFor{i}Signal, formats the pattern with i, and is hidden unless
		/// NumberOfPlots equals i.
		/// </summary>
		static internal XmlDocument AdoptSignalsReportToNumberOfPlots(XmlDocument reportDoc, String reportTemplateResourceName, int numberOfPlots, String reportTargetName, String signalChartReportNamePattern)
		{
			if (reportDoc != null)
			{
				// get the subreport placeholder to be duplicated
				XmlNodeList nodes = reportDoc.GetElementsByTagName("Subreport");
				if (nodes.Count > 0)
				{
					XmlElement original = nodes[0].CloneNode(true) as XmlElement;
					XmlNode rootNode = nodes[0].ParentNode;
					// remove the subreport placeholders
					for (int i = nodes.Count - 1; i > -1; i--)
					{
						rootNode.RemoveChild(nodes[i]);
					}
					// create the subreport placeholders for the signal plots
					for (int i = 1; i < (numberOfPlots + 1); i++)
					{
						XmlElement subreport = original.CloneNode(true) as XmlElement;
						rootNode.AppendChild(subreport);
						subreport.SetAttribute("Name", String.Format(CultureInfo.InvariantCulture, "SubreportChartFor{0}Signal", i));
						// configure visibility
						XmlNodeList visibilityNodes = subreport.GetElementsByTagName("Visibility");
						if (visibilityNodes.Count > 0)
						{
							XmlElement newChild = subreport.OwnerDocument.CreateElement("Hidden", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
							// For numberOfPlots = 3 the copies carry <> 1, <> 2 and <> 3, so
							// exactly one chart subreport is visible for a given NumberOfPlots
							// value.
							newChild.InnerXml = @"=Fields!NumberOfPlots.Value &lt;&gt; " + i.ToString();
							visibilityNodes[0].ReplaceChild(newChild, visibilityNodes[0].FirstChild);
						}
						// configure report name
						XmlNodeList reportNameNodes = subreport.GetElementsByTagName("ReportName");
						if (reportNameNodes.Count > 0)
						{
							reportNameNodes[0].InnerText = String.Format(CultureInfo.InvariantCulture, signalChartReportNamePattern, i);
						}
					}
				}
			}
			return reportDoc;
		}

		/// <summary>
		/// Adapts a signal chart template to numberOfPlots series. The steps are: add the dataset
		/// fields, set the legend, rebuild the static series, then replace the chart series with
		/// one clone per plot. Each clone's values refer to X{n} and Y{n}, counting from 1.
		/// </summary>
		static internal XmlDocument AdoptSignalChartReportToNumberOfPlots(XmlDocument reportDoc, String reportTemplateResourceName, int numberOfPlots, String reportTargetName)
		{
			if (reportDoc != null)
			{
				// add ChartDataPoints
				XmlNodeList nodes = reportDoc.GetElementsByTagName("Fields");
				if (nodes.Count > 0)
				{
					// Only the first Fields element in the document is extended, and only with the
					// fields for the plot number equal to numberOfPlots.
					AppendChartDataSetFields(nodes[0] as XmlElement, numberOfPlots);
				}
				// configure legend
				AdoptLegend(reportDoc, numberOfPlots);
				// configure series grouping
				nodes = reportDoc.GetElementsByTagName("SeriesGroupings");
				if (nodes.Count > 0)
				{
					AdoptStaticSeries(nodes[0].FirstChild as XmlElement, numberOfPlots);
				}
				else
				{
					// When the template has no SeriesGroupings, one is created with a
					// SeriesGrouping child and inserted directly after the first PointWidth.
					// Without a PointWidth, no series grouping is added.
					nodes = reportDoc.GetElementsByTagName("PointWidth");
					if (nodes.Count > 0)
					{
						XmlElement node = reportDoc.CreateElement("SeriesGroupings", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
						nodes[0].ParentNode.InsertAfter(node, nodes[0]);
						XmlElement node2 = reportDoc.CreateElement("SeriesGrouping", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
						node.AppendChild(node2);
						AdoptStaticSeries(node2, numberOfPlots);
					}
				}
				// configure chart series
				nodes = reportDoc.GetElementsByTagName("ChartSeries");
				if (nodes.Count > 0)
				{
					// The parent of the first ChartSeries is emptied of all children and
					// attributes, so any other series in it is dropped as well. The saved clone of
					// the first series is the template for every plot.
					XmlElement original = nodes[0].ParentNode as XmlElement;
					XmlElement child = nodes[0].CloneNode(true) as XmlElement;
					original.RemoveAll();
					for (int i = 0; i < numberOfPlots; i++)
					{
						XmlElement chartSeries = child.CloneNode(true) as XmlElement;
						AdoptChartSeriesNode(chartSeries, i + 1);
						original.AppendChild(chartSeries);
					}
				}
			}
			return reportDoc;
		}

		/// <summary>
		/// Shows the legend list only when there are two or more plots. For one plot it hides the
		/// legend and drops chart1's explicit width. Otherwise it sets chart1's width to the
		/// legend's Left value, creating the Width element if needed.
		/// </summary>
		static internal void AdoptLegend(XmlDocument reportDoc, int numberOfPlots)
		{
			XmlNamespaceManager nsmgr = RDLCManipulator.CreateXmlNamespaceManager(reportDoc.NameTable);
			XmlElement legend = reportDoc.DocumentElement.SelectSingleNode(@"//nm:List[@Name=""legend""]", nsmgr) as XmlElement;
			if (legend != null)
			{
				XmlElement visibility = legend.SelectSingleNode(@"nm:Visibility/nm:Hidden", nsmgr) as XmlElement;
				// If the legend has no Visibility/Hidden, both elements are appended so the
				// visibility can always be set below.
				if (visibility == null)
				{
					visibility = RDLCManipulator.AppendChildElement(legend, null, "Visibility", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
					visibility = RDLCManipulator.AppendChildElement(visibility, null, "Hidden", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				}
				if (numberOfPlots < 2)
				{
					visibility.InnerText = "=True";
					// remove chart width definition
					XmlElement width = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Chart[@Name=""chart1""]/nm:Width", nsmgr) as XmlElement;
					if (width != null)
					{
						XmlNode chart = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Chart[@Name=""chart1""]", nsmgr);
						chart.RemoveChild(width);
					}
				}
				else
				{
					visibility.InnerText = "=False";
					// adopt chart width definition
					XmlElement left = legend.SelectSingleNode(@"nm:Left", nsmgr) as XmlElement;
					if (left != null)
					{
						XmlElement width = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Chart[@Name=""chart1""]/nm:Width", nsmgr) as XmlElement;
						if (width == null)
						{
							XmlElement chart = reportDoc.DocumentElement.SelectSingleNode(@"//nm:Chart[@Name=""chart1""]", nsmgr) as XmlElement;
							if (chart != null)
							{
								width = RDLCManipulator.AppendChildElement(chart, null, "Width", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
							}
						}
						if (width != null)
						{
							width.InnerText = left.InnerText;
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the grouping as a single StaticSeries with one StaticMember/Label per plot. For
		/// a single plot the label stays empty. For more, label i reads the first Label{i} value of
		/// the DATAPOINT dataset, for example Label2 for the second member.
		/// </summary>
		static internal void AdoptStaticSeries(XmlElement seriesGrouping, int numberOfPlots)
		{
			if (seriesGrouping == null)
				return;
			seriesGrouping.RemoveAll();
			XmlElement staticSeries = seriesGrouping.OwnerDocument.CreateElement("StaticSeries", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			seriesGrouping.AppendChild(staticSeries);

			for (int i = 0; i < numberOfPlots; i++)
			{
				XmlElement staticMember = RDLCManipulator.AppendChildElement(RDLCManipulator.AppendChildElement(staticSeries, null, "StaticMember", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"), null, "Label", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				if (numberOfPlots > 1)
				{
					staticMember.InnerText = string.Format(CultureInfo.InvariantCulture, "=First(Fields!Label{0}.Value, \"Agilent_LabDeviceToolkit_Xml_Reporting_DATAPOINT\")", i + 1);
				}
			}
		}

		/// <summary>
		/// Replaces all category groupings with one dynamic grouping per plot. Grouping i is named
		/// chart1_CategoryGroup{i} and both groups and labels by =Fields!X{i}.Value, counting from
		/// 1.
		/// </summary>
		static internal void AdoptCategoryGrouping(XmlElement categoryGroupings, int numberOfPlots)
		{
			if (categoryGroupings == null)
				return;
			categoryGroupings.RemoveAll();
			for (int i = 0; i < numberOfPlots; i++)
			{
				XmlElement categoryGrouping = RDLCManipulator.AppendChildElement(RDLCManipulator.AppendChildElement(categoryGroupings, null, "CategoryGrouping", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"), null, "DynamicCategories", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				XmlElement grouping = RDLCManipulator.AppendChildElement(categoryGrouping, null, "Grouping", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				grouping.SetAttribute("Name", string.Format(CultureInfo.InvariantCulture, "chart1_CategoryGroup{0}", i + 1));
				XmlElement groupExpression = RDLCManipulator.AppendChildElement(RDLCManipulator.AppendChildElement(grouping, null, "GroupExpressions", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"), null, "GroupExpression", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				groupExpression.InnerText = string.Format(CultureInfo.InvariantCulture, "=Fields!X{0}.Value", i + 1);
				// adopt label
				XmlElement label = RDLCManipulator.AppendChildElement(categoryGrouping, null, "Label", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				label.InnerText = string.Format(CultureInfo.InvariantCulture, "=Fields!X{0}.Value", i + 1);
			}
		}

		/// <summary>
		/// Appends a DataSet whose Fields element is returned through fields so the caller can add
		/// fields to it. The query names DummyDataSource with an empty command text, and the rd
		/// elements carry designer metadata. If dataSetsNode is null, nothing is added and fields
		/// is null.
		/// </summary>
		static internal void AppendDataSet(XmlElement dataSetsNode, String dataSetName, String objectDataSetName, String tableName, String objectDataSourceType, out XmlElement fields)
		{
			if (dataSetsNode != null)
			{
				XmlElement dataSet = RDLCManipulator.AppendChildElement(dataSetsNode, null, "DataSet", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				dataSet.SetAttribute("Name", dataSetName);
				fields = RDLCManipulator.AppendChildElement(dataSet, null, "Fields", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				XmlElement query = RDLCManipulator.AppendChildElement(dataSet, null, "Query", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				RDLCManipulator.AppendChildElement(query, null, "DataSourceName", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = "DummyDataSource";
				RDLCManipulator.AppendChildElement(query, null, "CommandText", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				RDLCManipulator.AppendChildElement(query, "rd", "UseGenericDesigner", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner").InnerText = "true";
				XmlElement rdDataSetName = RDLCManipulator.AppendChildElement(dataSetsNode, "rd", "DataSetName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
				RDLCManipulator.AppendChildElement(rdDataSetName, "rd", "DataSetName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner").InnerText = objectDataSetName;
				RDLCManipulator.AppendChildElement(rdDataSetName, "rd", "TableName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner").InnerText = tableName;
				RDLCManipulator.AppendChildElement(rdDataSetName, "rd", "ObjectDataSourceType", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner").InnerText = objectDataSourceType;
			}
			else
			{
				fields = null;
			}
		}

		/// <summary>
		/// Adds the plain X and Y fields, both System.Double, used by a single-series chart layout.
		/// </summary>
		static internal void AppendChartDataSetFields(XmlNode node)
		{
			XmlElement field;
			field = RDLCManipulator.AppendChildElement(node as XmlElement, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", "X");
			XmlElement dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = "X";
			XmlElement typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.Double";
			field = RDLCManipulator.AppendChildElement(node as XmlElement, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", "Y");
			dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = "Y";
			typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.Double";
		}

		/// <summary>
		/// Adds the X, Y, Label, SignalColor and SignalStyle fields for one plot number, for
		/// example X2 to SignalStyle2. If the first existing field is named X, as the single-series
		/// overload above creates, all fields are cleared first. The first child must exist and
		/// carry a Name attribute.
		/// </summary>
		static internal void AppendChartDataSetFields(XmlElement fields, int plotNumber)
		{
			if(fields.FirstChild.Attributes["Name"].InnerText.Equals("X"))
				fields.RemoveAll();
			XmlElement field;
			field = RDLCManipulator.AppendChildElement(fields, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", String.Format("X{0}", plotNumber));
			XmlElement dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = String.Format("X{0}", plotNumber);
			XmlElement typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.Double";
			field = RDLCManipulator.AppendChildElement(fields, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", String.Format("Y{0}", plotNumber));
			dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = String.Format("Y{0}", plotNumber);
			typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.Double";
			field = RDLCManipulator.AppendChildElement(fields, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", String.Format("Label{0}", plotNumber));
			dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = String.Format("Label{0}", plotNumber);
			typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.String";
			field = RDLCManipulator.AppendChildElement(fields, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", String.Format("SignalColor{0}", plotNumber));
			dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = String.Format("SignalColor{0}", plotNumber);
			typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.String";
			field = RDLCManipulator.AppendChildElement(fields, null, "Field", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			field.SetAttribute("Name", String.Format("SignalStyle{0}", plotNumber));
			dataField = RDLCManipulator.AppendChildElement(field, null, "DataField", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataField.InnerText = String.Format("SignalStyle{0}", plotNumber);
			typeName = RDLCManipulator.AppendChildElement(field, "rd", "TypeName", "http://schemas.microsoft.com/SQLServer/reporting/reportdesigner");
			typeName.InnerText = "System.String";
		}

		/// <summary>
		/// Appends a ReportParameter with its data type, a single default value, the AllowBlank
		/// flag written as lowercase true or false, and a prompt equal to the parameter name.
		/// </summary>
		static internal void CreateReportParameter(XmlElement parentNode, String parameterName, String parameterDataType, String parameterDefaultValue, Boolean parameterAllowBlank)
		{
			XmlElement parameter = RDLCManipulator.AppendChildElement(parentNode, null, "ReportParameter", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			parameter.SetAttribute("Name", parameterName);
			XmlElement dataType = RDLCManipulator.AppendChildElement(parameter, null, "DataType", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			dataType.InnerText = parameterDataType;
			XmlElement defaultValueValue = RDLCManipulator.AppendChildElement(RDLCManipulator.AppendChildElement(RDLCManipulator.AppendChildElement(parameter, null, "DefaultValue", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"), null, "Values", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition"), null, "Value", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			defaultValueValue.InnerText = parameterDefaultValue;
			XmlElement allowBlank = RDLCManipulator.AppendChildElement(parameter, null, "AllowBlank", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			if (parameterAllowBlank)
			{
				allowBlank.InnerText = "true";
			}
			else
			{
				allowBlank.InnerText = "false";
			}
			XmlElement prompt = RDLCManipulator.AppendChildElement(parameter, null, "Prompt", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
			prompt.InnerText = parameterName;
		}

		/// <summary>
		/// Points a cloned chart series at plot plotNumber. Its data values become X{n} and Y{n},
		/// and its border colour and style defaults read the first SignalColor{n} and
		/// SignalStyle{n} of the DATAPOINT dataset. Only the first element of each kind is
		/// rewritten, and a missing one is skipped.
		/// </summary>
		static internal void AdoptChartSeriesNode(XmlElement chartSeriesNode, int plotNumber)
		{
			XmlNodeList nodes = chartSeriesNode.GetElementsByTagName("DataValues");
			if (nodes.Count > 0)
			{
				nodes[0].RemoveAll();
				XmlElement dataValue1 = RDLCManipulator.AppendChildElement(nodes[0] as XmlElement, null, "DataValue", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				RDLCManipulator.AppendChildElement(dataValue1, null, "Value", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = String.Format(CultureInfo.InvariantCulture, "=Fields!X{0}.Value", plotNumber);
				XmlElement dataValue2 = RDLCManipulator.AppendChildElement(nodes[0] as XmlElement, null, "DataValue", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition");
				RDLCManipulator.AppendChildElement(dataValue2, null, "Value", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = String.Format(CultureInfo.InvariantCulture, "=Fields!Y{0}.Value", plotNumber);
			}
			nodes = chartSeriesNode.GetElementsByTagName("BorderColor");
			if (nodes.Count > 0)
			{
				nodes[0].RemoveAll();
				RDLCManipulator.AppendChildElement(nodes[0] as XmlElement, null, "Default", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = String.Format(CultureInfo.InvariantCulture, @"=First(Fields!SignalColor{0}.Value, ""Agilent_LabDeviceToolkit_Xml_Reporting_DATAPOINT"")", plotNumber);
			}
			nodes = chartSeriesNode.GetElementsByTagName("BorderStyle");
			if (nodes.Count > 0)
			{
				nodes[0].RemoveAll();
				RDLCManipulator.AppendChildElement(nodes[0] as XmlElement, null, "Default", "http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition").InnerText = String.Format(CultureInfo.InvariantCulture, @"=First(Fields!SignalStyle{0}.Value, ""Agilent_LabDeviceToolkit_Xml_Reporting_DATAPOINT"")", plotNumber);
			}
		}

		/// <summary>
		/// Separates a measurement such as 5.85in into 5.85 and in. The first split removes every
		/// character outside digits, '.', ',', '|', '(' and ')', and the second removes those
		/// characters instead. The returned flag is TryParse's result; on failure value is 0.
		/// </summary>
		static private bool SplitValueAndUnit(String valueWithUnit, CultureInfo culture, out double value, out String unit)
		{
			// split the numerical part from our double string
			bool ret = double.TryParse(String.Join(null, Regex.Split(valueWithUnit, @"[^\d|(.|,)]")), System.Globalization.NumberStyles.Float, culture, out value);
			// get the unit part from our double string
			unit = String.Join(null, Regex.Split(valueWithUnit, @"[\d|(.|,)]"));

			return ret;
		}
	}
}
