namespace Agilent.LabDeviceToolkit.Xml {
  /// <summary>
  ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
  /// </summary>
  // Diese Klasse wurde automatisch von der StronglyTypedResourceBuilder
  // -Klasse über ein Tool wie ResGen oder Visual Studio generiert.
  // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei mit und starten Sie dann ResGen
  // mit der Option /str erneut, oder starten Sie Ihr VS-Projekt neu.
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  internal class ReportResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
         
    internal ReportResources() {
    }
       
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
      get {
        if (object.ReferenceEquals(resourceMan, null)) {
          global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Xml.ReportResources", typeof(ReportResources).Assembly);
          resourceMan = temp;
        }
        return resourceMan;
      }
    }
    
    /// <summary>
    ///   Überschreibt die CurrentCulture-Eigenschaft des aktuellen
    ///   Threads für alle Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
      get {
        return resourceCulture;
      }
      set {
        resourceCulture = value;
      }
    }

    internal static byte[] ReportLimits {
        get {
            object obj = ResourceManager.GetObject("ReportLimits", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportLoglines {
        get {
            object obj = ResourceManager.GetObject("ReportLoglines", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportNamedvalues {
        get {
            object obj = ResourceManager.GetObject("ReportNamedvalues", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportResults {
        get {
            object obj = ResourceManager.GetObject("ReportResults", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportSignalChart {
        get {
            object obj = ResourceManager.GetObject("ReportSignalChart", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportSignals {
        get {
            object obj = ResourceManager.GetObject("ReportSignals", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportSteps {
        get {
            object obj = ResourceManager.GetObject("ReportSteps", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportSummary {
        get {
            object obj = ResourceManager.GetObject("ReportSummary", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportTableChart {
        get {
            object obj = ResourceManager.GetObject("ReportTableChart", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportTables {
        get {
            object obj = ResourceManager.GetObject("ReportTables", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportTests {
        get {
            object obj = ResourceManager.GetObject("ReportTests", resourceCulture);
            return ((byte[])(obj));
        }
    }

    internal static byte[] ReportValues {
        get {
            object obj = ResourceManager.GetObject("ReportValues", resourceCulture);
            return ((byte[])(obj));
        }
    }
  }
}
