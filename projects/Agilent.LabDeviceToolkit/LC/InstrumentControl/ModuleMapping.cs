/*
 * Builds a tree of the ICL_BaseDevice subclasses found in ICL_BaseDevice's own assembly, shaped
 * like their inheritance hierarchy, and uses it to pick the device class for a module type string.
 * PopulateICL_ClassesInTree collects the types, and SortClassNodesRecursive hangs each one under
 * the node of its direct base type. Each node holds an ICL_Class2ModuleMapping whose ValidFor
 * regex comes from the class's ReflectionModule2ClassMapping attribute. GetMappedClassName walks
 * down the tree, entering the first child at each level whose regex matches, and returns the
 * deepest node reached.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
  /// <summary>
  /// Holds one formatted member signature in Call. The constructor leaves Description null; only
  /// the property setter assigns it.
  /// </summary>
  public class ICL_ClassInfo
  {
    private string _Call;
    private string _Description;

    public ICL_ClassInfo(string call) => this._Call = call;

    public string Description
    {
      get => this._Description;
      set => this._Description = value;
    }

    public string Call
    {
      get => this._Call;
      set => this._Call = value;
    }
  }

  internal class ModuleMapping
  {
    /// <summary>
    /// Returns the root itself when it has no children or none of them match, so the result is
    /// never null. For "G1311A", a child with ValidFor "^G13" that has a matching leaf child
    /// "^G1311" yields that leaf.
    /// </summary>
    internal static SimpleTreeNode<ICL_Class2ModuleMapping> GetMappedClassName(string moduleType, SimpleTreeNode<ICL_Class2ModuleMapping> rootNode)
    {
      if (rootNode.Children.Count <= 0)
        return rootNode;
      SimpleTreeNode<ICL_Class2ModuleMapping> mostSpecificClassRecursive = ModuleMapping.FindMostSpecificClassRecursive(moduleType, rootNode.Children);
      return mostSpecificClassRecursive != null ? mostSpecificClassRecursive : rootNode;
    }

    internal static SimpleTreeNode<ICL_Class2ModuleMapping> FindMostSpecificClassRecursive(string moduleType, SimpleTreeNodeList<ICL_Class2ModuleMapping> nodeList)
    {
      foreach (SimpleTreeNode<ICL_Class2ModuleMapping> node in nodeList)
      {
        // Siblings are tested in list order, so an empty pattern throws only when its node is
        // reached before a match.
        if (string.IsNullOrEmpty(node.Value.ValidFor))
          throw new Exception("No valid class mapping found");
        // IsMatch is unanchored, so a pattern without ^ or $ matches anywhere in moduleType. An
        // invalid pattern makes the Regex constructor throw.
        if (new Regex(node.Value.ValidFor).IsMatch(moduleType))
        {
          if (node.Children.Count <= 0)
            return node;
          SimpleTreeNode<ICL_Class2ModuleMapping> mostSpecificClassRecursive = ModuleMapping.FindMostSpecificClassRecursive(moduleType, node.Children);
          // When no grandchild matches, the matching node itself is returned, so the search never
          // backs up to other siblings.
          return mostSpecificClassRecursive != null ? mostSpecificClassRecursive : node;
        }
      }
      return null;
    }

    public static SimpleTreeNode<ICL_Class2ModuleMapping> PopulateICL_ClassesInTree() => ModuleMapping.PopulateICL_ClassesInTree(false);

    public static SimpleTreeNode<ICL_Class2ModuleMapping> PopulateICL_ClassesInTree(
      bool getExtendedInfo)
    {
      List<Type> list = new List<Type>();
      // IsSubclassOf includes indirect subclasses but excludes ICL_BaseDevice itself, which
      // becomes the root instead.
      foreach (Type type in Assembly.GetAssembly(typeof (ICL_BaseDevice)).GetTypes())
      {
        if (type.IsSubclassOf(typeof (ICL_BaseDevice)))
          list.Add(type);
      }
      SimpleTree<ICL_Class2ModuleMapping> tree = new SimpleTree<ICL_Class2ModuleMapping>()
      {
        Value = new ICL_Class2ModuleMapping(typeof (ICL_BaseDevice), getExtendedInfo)
      };
      ModuleMapping.SortClassNodesRecursive(tree, list, getExtendedInfo);
      return tree;
    }

    /// <summary>
    /// Adds as children every type whose direct base is this node's type, then recurses into them.
    /// Each call scans the whole type list, and exact BaseType equality places a type only under
    /// its direct base.
    /// </summary>
    internal static void SortClassNodesRecursive(
      SimpleTreeNode<ICL_Class2ModuleMapping> treeNode,
      List<Type> myTypes,
      bool getExtendedInfo)
    {
      foreach (Type myType in myTypes)
      {
        if (myType.BaseType == treeNode.Value.Type)
          treeNode.Children.Add(new ICL_Class2ModuleMapping(myType, getExtendedInfo));
      }
      if (treeNode.Children.Count <= 0)
        return;
      foreach (SimpleTreeNode<ICL_Class2ModuleMapping> child in treeNode.Children)
        ModuleMapping.SortClassNodesRecursive(child, myTypes, getExtendedInfo);
    }
  }

  internal class ICL_Class2ModuleMapping
  {
    private Type _Type;
    private string _Name;
    private string _Text;
    private string _ValidFor;
    private string _FullName;
    private List<ICL_ClassInfo> _Methods;
    private List<ICL_ClassInfo> _Properties;

    /// <summary>
    /// Unlike the two-argument constructor, this one leaves Methods and Properties null.
    /// </summary>
    public ICL_Class2ModuleMapping(Type type)
    {
      this._Type = type;
      this._ValidFor = this.GetValidForAttr(type);
      // For a type Agilent.LabDeviceToolkit.LC.InstrumentControl.Foo this gives "Foo"; types in
      // other namespaces keep their full name.
      this._Name = this._Type.ToString().Replace("Agilent.LabDeviceToolkit.LC.InstrumentControl.", "");
      this._FullName = type.ToString();
      this._Text = this._Type.Name + " - \"" + this._ValidFor + "\"";
    }

    public ICL_Class2ModuleMapping(Type type, bool getExtendedInfo)
    {
      this._Type = type;
      this._ValidFor = this.GetValidForAttr(type);
      this._Name = this._Type.ToString().Replace("Agilent.LabDeviceToolkit.LC.InstrumentControl.", "");
      this._FullName = type.ToString();
      this._Text = this._Type.Name + " - \"" + this._ValidFor + "\"";
      this._Methods = new List<ICL_ClassInfo>();
      this._Properties = new List<ICL_ClassInfo>();
      // Without extended info both lists stay empty rather than null.
      if (!getExtendedInfo)
        return;
      this._Methods = this.GetMethods(this._Type);
      this._Properties = this.GetProperties(this._Type);
    }

    public string FullName => this._FullName;

    public string Text => this._Text;

    public string Name => this._Name;

    public Type Type => this._Type;

    public string ValidFor => this._ValidFor;

    public List<ICL_ClassInfo> Properties => this._Properties;

    public List<ICL_ClassInfo> Methods => this._Methods;

    /// <summary>
    /// Returns the pattern of the first ReflectionModule2ClassMapping found, or an empty string,
    /// which the tree search treats as an error.
    /// </summary>
    private string GetValidForAttr(Type type)
    {
      foreach (Attribute customAttribute in Attribute.GetCustomAttributes(type))
      {
        if (customAttribute is ReflectionModule2ClassMapping)
          return ((ReflectionModule2ClassMapping) (object) customAttribute).ValidFor();
      }
      return string.Empty;
    }

    /// <summary>
    /// Lists public instance methods as "ReturnType Name(Type name,...)". It skips accessors, any
    /// name also among the base type's public methods, and every overload after the first. Example:
    /// int Scale(double f, string u) gives "Int32 Scale(Double f,String u)".
    /// </summary>
    private List<ICL_ClassInfo> GetMethods(Type t)
    {
      List<ICL_ClassInfo> methods = new List<ICL_ClassInfo>();
      List<string> baseNames = new List<string>();
      foreach (MethodInfo method in t.BaseType.GetMethods())
        baseNames.Add(method.Name);
      foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
      {
        if (!this.ContainsString(methods, method.Name) && !method.IsSpecialName && !baseNames.Contains(method.Name))
        {
          string parameterList = string.Empty;
          foreach (ParameterInfo parameter in method.GetParameters())
            parameterList = parameterList + parameter.ParameterType.Name + " " + parameter.Name + ",";
          // Trims the trailing comma. A parameterless method gives an empty list, as in "Void
          // Reset()".
          if (parameterList.EndsWith(","))
            parameterList = parameterList.Remove(parameterList.Length - 1);
          methods.Add(new ICL_ClassInfo(string.Format("{0} {1}({2})", method.ReturnType.Name, method.Name, parameterList)));
        }
      }
      return methods;
    }

    private bool ContainsString(List<ICL_ClassInfo> classList, string compareString)
    {
      foreach (ICL_ClassInfo classInfo in classList)
      {
        // Matches the method name as it appears in the formatted signature.
        if (classInfo.Call.IndexOf(" " + compareString + "(", StringComparison.OrdinalIgnoreCase) >= 0)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Lists public properties whose names are not on the base type, as "TypeName Name (get;
    /// set;)", or "(get;)" when CanWrite is false.
    /// </summary>
    private List<ICL_ClassInfo> GetProperties(Type t)
    {
      List<ICL_ClassInfo> properties = new List<ICL_ClassInfo>();
      List<string> baseNames = new List<string>();
      foreach (PropertyInfo property in t.BaseType.GetProperties())
        baseNames.Add(property.Name);
      foreach (PropertyInfo property in t.GetProperties())
      {
        if (!baseNames.Contains(property.Name))
        {
          string typeName = property.PropertyType.Name;
          if (typeName.Contains("List`1"))
          {
            // For List<N.Foo>, FullName is System.Collections.Generic.List`1[[N.Foo, AsmName]].
            // Removing the assembly name and the commas leaves ...List`1[[N.Foo ]]. The substring
            // from "[[" drops the last three characters " ]]", and the lines below turn the result
            // into "List<N.Foo>".
            string fullName = property.PropertyType.FullName.Replace(property.PropertyType.GetGenericArguments()[0].Assembly.FullName, "").Replace(",", "");
            int length = fullName.IndexOf("[[");
            int count = fullName.Length - length - 3;
            string innerName = fullName.Substring(length, count);
            string listName = "List<" + innerName + ">";
            typeName = listName.Replace("[[", "");
          }
          properties.Add(new ICL_ClassInfo(string.Format("{0} {1} ({2})", typeName, property.Name, property.CanWrite ? "get; set;" : "get;")));
        }
      }
      return properties;
    }
  }

  /// <summary>
  /// Marks a device class with the regex pattern that GetValidForAttr reads for module type
  /// matching.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  internal class ReflectionModule2ClassMapping : Attribute
  {
    private string _ValidFor;

    public ReflectionModule2ClassMapping(string validFor) => this._ValidFor = validFor;

    public string ValidFor() => this._ValidFor;
  }
}
