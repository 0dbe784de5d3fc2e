// STAND-IN, not WPF: a small replacement for the two classes of PresentationFramework that the
// code uses as an object serializer (System.Windows.Markup.XamlReader.Load/Parse and
// XamlWriter.Save), because Mono has no PresentationFramework. It hands on to Mono's
// System.Xaml. Mono's XamlServices.Parse cannot read its own output when a simple property is
// written as an element after an element-form property, so Save writes every simple value as an
// attribute, complex values as property elements, leaves null members out and writes a shared
// instance again in full, with its x:Key, where System.Xaml would write x:Reference. The items
// of a read-only collection property go inside that property's element. A member hidden with
// `new` comes twice from the reader, the most derived one first: only that one is written. On
// Windows the real assembly is used.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xaml;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        public static object Load(Stream stream)
        {
            return XamlServices.Load(stream);
        }

        public static object Parse(string xamlText)
        {
            return XamlServices.Parse(xamlText);
        }
    }

    public static class XamlWriter
    {
        public static string Save(object obj)
        {
            return build(obj).ToString();
        }

        public static void Save(object obj, Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(Save(obj));
            stream.Write(bytes, 0, bytes.Length);
        }

        private static readonly XNamespace xamlNs = XamlLanguage.Xaml2006Namespace;

        /// <summary>
        /// Turns the node stream of XamlObjectReader into an element tree.
        /// </summary>
        private static XElement build(object obj)
        {
            XamlObjectReader reader = new XamlObjectReader(obj);
            List<XAttribute> namespaces = new List<XAttribute>();
            Dictionary<string, XElement> named = new Dictionary<string, XElement>();
            Stack<XElement> objects = new Stack<XElement>();
            Stack<XamlMember> members = new Stack<XamlMember>();
            Stack<XElement> memberElements = new Stack<XElement>();
            XElement root = null;
            int skipped = 0; // depth inside a member left out

            while (reader.Read())
            {
                if (skipped > 0)
                {
                    skipped += reader.NodeType == XamlNodeType.StartMember ? 1 : reader.NodeType == XamlNodeType.EndMember ? -1 : 0;
                    continue;
                }
                switch (reader.NodeType)
                {
                    case XamlNodeType.NamespaceDeclaration:
                        namespaces.Add(reader.Namespace.Prefix == "" ?
                            new XAttribute("xmlns", reader.Namespace.Namespace) :
                            new XAttribute(XNamespace.Xmlns + reader.Namespace.Prefix, reader.Namespace.Namespace));
                        break;
                    case XamlNodeType.StartObject:
                        objects.Push(new XElement(XName.Get(reader.Type.Name, reader.Type.PreferredXamlNamespace)));
                        if (reader.Type.TypeArguments != null) // a generic type such as List<CoordinateSystem>
                            objects.Peek().Add(new XAttribute(xamlNs + "TypeArguments", string.Join(", ", reader.Type.TypeArguments.Select(t =>
                                namespaces.Where(ns => ns.Value == t.PreferredXamlNamespace).Select(ns => ns.Name == "xmlns" ? "" : ns.Name.LocalName + ":").First() + t.Name))));
                        break;
                    case XamlNodeType.GetObject:
                        {
                            XElement memberElement = new XElement(memberName(objects.Peek(), members.Peek()));
                            objects.Peek().Add(memberElement);
                            objects.Push(memberElement);
                        }
                        break;
                    case XamlNodeType.StartMember:
                        if (!reader.Member.IsDirective && (objects.Peek().Attribute(reader.Member.Name) != null || objects.Peek().Element(memberName(objects.Peek(), reader.Member)) != null))
                        {
                            skipped = 1;
                            break;
                        }
                        members.Push(reader.Member);
                        memberElements.Push(null);
                        break;
                    case XamlNodeType.Value:
                        {
                            XamlMember member = members.Peek();
                            XElement owner = objects.Peek();
                            string value = (string)reader.Value;
                            if (member == XamlLanguage.Name)
                                named[value] = owner;
                            else if (member == XamlLanguage.PositionalParameters || member == XamlLanguage.Initialization)
                                owner.Add(new XText(value));
                            else if (member == XamlLanguage.Key)
                                owner.Add(new XAttribute(xamlNs + "Key", value));
                            else if (!member.IsDirective)
                                owner.Add(new XAttribute(member.Name, value));
                        }
                        break;
                    case XamlNodeType.EndObject:
                        {
                            XElement element = objects.Pop();
                            if (element.Parent != null) // the property element of a GetObject
                                break;
                            if (element.Name == xamlNs + "Reference")
                            {
                                XElement copy = new XElement(named[element.Value]);
                                foreach (XAttribute key in element.Attributes())
                                    copy.SetAttributeValue(key.Name, key.Value);
                                element = copy;
                            }
                            if (objects.Count == 0)
                            {
                                root = element;
                                break;
                            }
                            if (element.Name == xamlNs + "NullExtension")
                                break;
                            XamlMember member = members.Peek();
                            if (member == XamlLanguage.Key)
                                objects.Peek().Add(new XAttribute(xamlNs + "Key", element.Value));
                            else if (member == XamlLanguage.Items)
                                objects.Peek().Add(element);
                            else
                            {
                                if (memberElements.Peek() == null)
                                {
                                    XElement memberElement = new XElement(memberName(objects.Peek(), member));
                                    objects.Peek().Add(memberElement);
                                    memberElements.Pop();
                                    memberElements.Push(memberElement);
                                }
                                memberElements.Peek().Add(element);
                            }
                        }
                        break;
                    case XamlNodeType.EndMember:
                        members.Pop();
                        memberElements.Pop();
                        break;
                }
            }

            foreach (XAttribute ns in namespaces)
                root.Add(ns);
            return root;
        }

        private static XName memberName(XElement owner, XamlMember member)
        {
            return owner.Name.Namespace + (owner.Name.LocalName + "." + member.Name);
        }
    }
}
