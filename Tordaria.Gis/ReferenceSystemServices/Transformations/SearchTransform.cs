/*
 * Builds a route for converting coordinates between two coordinate systems as a list of transforms
 * taken from a catalogue, which the static constructor loads once from an XAML file beside the
 * assembly. ByCoordinateSystems wraps the list found by byCoordinateSystems. That method tries, in
 * order, an identity or unit-only step, an axis and unit fix-up, a direct catalogue match, routes
 * through the source or target projection's geographic system, and finally a tree search over the
 * catalogue. directTransform and both resolveStorageUnitsAndAxes overloads do the matching and add
 * the unit and quadrant adapters around a found transform. The tree search keeps its state in
 * static fields, which are reset each time that search runs.
 */
using System;
using System.Collections.Generic;


using System.Windows.Markup;
using System.Reflection;
using System.IO;

namespace Tordaria.Gis.ReferenceSystemServices.Transformations
{
    public static class SearchTransform
    {
        #region Переменные и конструктор

        /// <summary>
        /// The catalogue every lookup searches, filled by the static constructor; its list order
        /// decides which of several matching transforms is picked first.
        /// </summary>
        public static TransformList Transforms;

        /// <summary>
        /// Holds the requested target, because the tree search runs backwards and starts from it.
        /// </summary>
        private static CoordinateSystem _sourceCS;
        /// <summary>
        /// Holds the requested source; a branch of the tree search succeeds when it reaches this
        /// system.
        /// </summary>
        private static CoordinateSystem _targetCS;

        /// <summary>
        /// Root of the search tree; it carries no transform and stands for _sourceCS.
        /// </summary>
        private static CSTPNode root;
        /// <summary>
        /// Leaf nodes whose transform starts at the requested source, collected by
        /// searchTransforms; replaced with an empty list at the start of each tree search.
        /// </summary>
        private static List<CSTPNode> _successes;

        /// <summary>
        /// The cache file is looked up in the directory of the assembly that defines CSTPNode, and
        /// a throwaway node is created only to reach that type. If the file is missing or its XAML
        /// is not a CoordinateSystemTransformCache, the constructor throws, and by the language's
        /// rules every later use of the class then throws a TypeInitializationException.
        /// </summary>
        static SearchTransform()
        {
            CSTPNode n = new CSTPNode(null, null);
            Assembly thisExe;
            thisExe = System.Reflection.Assembly.GetAssembly(n.GetType());
            FileInfo fi = new FileInfo(thisExe.Location);
            string cacheFileName=Path.Combine(fi.DirectoryName, "CoordinateSystemTransformCache.xct");

            FileStream xamlFile = new FileStream(cacheFileName, FileMode.Open, FileAccess.Read);
            CoordinateSystemTransformCache cstc = (CoordinateSystemTransformCache)XamlReader.Load(xamlFile);
            Transforms = cstc.Transforms;
            xamlFile.Close();
        }

        #endregion

        /// <summary>
        /// Returns null when no route exists, the transform itself when the route has one step, and
        /// otherwise a ChainedTransform over all steps; for example, a route [P-&gt;G, G-&gt;T]
        /// becomes one ChainedTransform from sourceCS to targetCS.
        /// </summary>
        public static SRSTransform ByCoordinateSystems(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            TransformList result_tl = byCoordinateSystems(sourceCS, targetCS);
            if (result_tl == null)
            {
                return null;
            }

            if (result_tl.Count == 1)
            {
                return result_tl[0];
            }
            return new ChainedTransform(sourceCS, targetCS, result_tl);
        }

        /// <summary>
        /// Tries each strategy in a fixed order and returns the first non-null list, so earlier
        /// strategies win over the tree search. Every returned list is in forward order: the first
        /// transform starts at sourceCS and the last ends at targetCS.
        /// </summary>
        private static TransformList byCoordinateSystems(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            TransformList result_tl;
            
            //Совпадают ли системы координат без учета единиц хранения
            //Если да-то VoidTransform или MeasureUnitTransform
            if (sourceCS.EqualParams(targetCS, CsCompareType.SkipStorageUnits))
            {
                // Systems equal apart from storage units need one step: VoidTransform when every
                // parameter matches, otherwise a MeasureUnitTransform between the units.
                result_tl = new TransformList();
                if (sourceCS.EqualParams(targetCS, CsCompareType.CompareAllParams)) 
                { 
                    result_tl.Add(new VoidTransform(sourceCS, targetCS)); 
                }
                else { result_tl.Add(new MeasureUnitTransform(sourceCS, targetCS)); }
                return result_tl;
            }

            //1 Поиск трансформации без учета вращений проекции
            if (sourceCS is ProjectedCoordinateSystem && targetCS is ProjectedCoordinateSystem &&
                sourceCS.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation | CsCompareType.SkipStorageUnits))
            {
                // Only axis orientation and storage units differ here; a null result, when no
                // quadrant transform can be made, falls through to the catalogue search instead of
                // ending the lookup.
                result_tl = resolveStorageUnitsAndAxes(sourceCS, targetCS);
                if (result_tl != null) { return result_tl; }
            }
            
            //2 Есть ли прямая трансформация
            result_tl = directTransform(sourceCS, targetCS);
            if (result_tl != null) { return result_tl; }

            //3 Ищем проекция-геогрфаф.сис
            if (sourceCS is ProjectedCoordinateSystem)
            {
                // Projection to its own geographic system, then on from there to the target. The
                // projection steps must come first in the list, so they are inserted at the front.
                SRSTransform tr = ProjectionTransform.Create((ProjectedCoordinateSystem)sourceCS, false);
                if (tr != null)
                {
                    //Есть ли прямая трансформация
                    result_tl = byCoordinateSystems(((ProjectedCoordinateSystem)sourceCS).GeographicCoordinateSystem, targetCS);
                    
                    if (result_tl != null) 
                    { 
                        // A chained projection step is spliced in as its parts, so the result
                        // stays a flat list.
                        if (tr is ChainedTransform)
                        {
                            // InsertRange keeps the chain's own order.
                            result_tl.InsertRange(0, ((ChainedTransform)tr).CoordinateTransformList);
                        }
                        else { result_tl.Insert(0, tr); }

                        return result_tl; 
                    }
                }
            }

            //4 Ищем География-проекция
            if (targetCS is ProjectedCoordinateSystem)
            {
                // Mirror of the previous strategy: the step built for the target projection is
                // appended after the route that reaches the target's geographic system. For
                // example, with source S and target projection Q on geographic system H, the
                // recursion gives [S->H] and the result is [S->H, H->Q].
                SRSTransform tr = ProjectionTransform.Create((ProjectedCoordinateSystem)targetCS, true);
                if (tr != null)
                {
                    //Есть ли прямая трансформация
                    result_tl = byCoordinateSystems(sourceCS, ((ProjectedCoordinateSystem)targetCS).GeographicCoordinateSystem);
                    
                    if (result_tl != null) 
                    { 
                        if (tr is ChainedTransform)
                        {
                            foreach (SRSTransform t in ((ChainedTransform)tr).CoordinateTransformList)
                            {
                                result_tl.Add(t);
                            }
                        }
                        else { result_tl.Add(tr); }

                        return result_tl; 
                    }
                }
            }

            //5 Ищем Проекция...-Гегорафч.сис-...Проекция
            if (sourceCS is ProjectedCoordinateSystem && targetCS is ProjectedCoordinateSystem)
            {
                // Unlike the two strategies above, only a direct catalogue match between the two
                // geographic systems is tried here, with no recursion, and projection steps are
                // added at both ends.
                SRSTransform tr1 = ProjectionTransform.Create((ProjectedCoordinateSystem)sourceCS, false);
                SRSTransform tr2 = ProjectionTransform.Create((ProjectedCoordinateSystem)targetCS, true);
                if (tr1 != null && tr2 != null)
                {
                    //Есть ли прямая трансформация
                    result_tl = directTransform(((ProjectedCoordinateSystem)sourceCS).GeographicCoordinateSystem, ((ProjectedCoordinateSystem)targetCS).GeographicCoordinateSystem);
                    
                    if (result_tl != null) 
                    { 
                        if (tr1 is ChainedTransform)
                        {
                            result_tl.InsertRange(0, ((ChainedTransform)tr1).CoordinateTransformList);
                        }
                        else { result_tl.Insert(0, tr1); }
                        if (tr2 is ChainedTransform)
                        {
                            foreach (SRSTransform t in ((ChainedTransform)tr2).CoordinateTransformList)
                            {
                                result_tl.Add(t);
                            }
                        }
                        else { result_tl.Add(tr2); }


                        return result_tl; 
                    }
                }
            }


            //6 Поиск с помощю дерева

            _successes = new List<CSTPNode>();
            // The tree grows backwards from the requested target toward the requested source, so
            // the two endpoints are stored swapped before searchTransforms runs.
            CoordinateSystem t_cs = sourceCS; _sourceCS = targetCS;  _targetCS = t_cs; //меняем местами системы координат
            
            //начало дерева вариантов трансформации
            root = new CSTPNode(null, null);
            searchTransforms(root, null);

            if (_successes.Count == 0) { return null; }
            else
            {
                CSTPNode[] vars = _successes.ToArray();

                // CSTPNode's own ordering decides which successful branch is used; only the first
                // node after sorting is turned into a result.
                Array.Sort(vars);
                result_tl = new TransformList();
                // Walking from the leaf up to the root yields the transforms in forward order. The
                // leaf's transform starts at sourceCS.
                // The root node carries no transform and is left out.
                for (CSTPNode node = vars[0]; node.Parent != null; node = node.Parent)
                {
                    result_tl.Add(node.transform);
                }
                //стыковка трансформаций и с исходными системами координат
                if (!result_tl[0].Source.EqualParams(sourceCS, CsCompareType.CompareAllParams)) { result_tl.Insert(0, new MeasureUnitTransform(sourceCS, result_tl[0].Source)); }
                // Tree matches ignore storage units, so either end may differ from the requested
                // system in units only; this check and the one above add a MeasureUnitTransform at
                // such an end.
                if (!result_tl[result_tl.Count - 1].Target.EqualParams(targetCS, CsCompareType.CompareAllParams)) { result_tl.Add(new MeasureUnitTransform(result_tl[result_tl.Count - 1].Target, targetCS)); }
                return result_tl;
            }
        }

        /// <summary>
        /// Depth-first expansion. A transform becomes a child when its Target matches the current
        /// system and its Source has not already been used as a Source on this branch; that check
        /// prevents cycles. The search goes on from the child's Source.
        /// </summary>
        private static void searchTransforms(CSTPNode current, CoordinateSystem currentCS)
        {
            // The root call passes null and starts at _sourceCS. In deeper calls, a branch that
            // leads back to the very same _sourceCS object is not expanded; this is a reference
            // comparison, not EqualParams.
            if (currentCS != null)
            {
                if (currentCS == _sourceCS) { return; }
            }
            else { currentCS = _sourceCS; }

            foreach (SRSTransform t in Transforms)
            {
                // Matching here ignores storage units, which is why the ends of the finished route
                // are patched with MeasureUnitTransform afterwards.
                if (t.Target.EqualParams(currentCS, CsCompareType.SkipStorageUnits) && !csExistInTreeAsSource(current, t.Source))
                {
                    CSTPNode addCSTPNode = new CSTPNode(current, t);
                    current.childs.Add(addCSTPNode);
                    // On the first success at this node the method returns at once: later
                    // catalogue entries are not tried, and the children already added here are not
                    // expanded.
                    if (t.Source.EqualParams(_targetCS, CsCompareType.SkipStorageUnits)) { _successes.Add(addCSTPNode); return; }
                }
            }
            // Children are expanded only after all of them have been collected, so deeper levels
            // see the full sibling set when csExistInTreeAsSource checks for reuse.
            if (current.childs.Count > 0)
            {
                foreach (CSTPNode c in current.childs)
                {
                    searchTransforms(c, c.transform.Source);
                }
            }
            return;
        }

        /// <summary>
        /// Looks at the children of node and of each of its ancestors up to the root. A Source
        /// already taken by any sibling along that path is therefore rejected, including an earlier
        /// child of node itself, which also keeps duplicate children out of one node.
        /// </summary>
        private static bool csExistInTreeAsSource(CSTPNode node, CoordinateSystem asSource)
        {
            foreach (CSTPNode child in node.childs)
            {
                if (child.transform.Source.EqualParams(asSource, CsCompareType.SkipStorageUnits)) { return true; }
            }
            if (node.Parent != null) { return csExistInTreeAsSource(node.Parent, asSource); }
            return false;
        }

        /// <summary>
        /// Находит трансформацию по системе координат, что совпадают либо с исходной, либо с результирующей. 
        /// Проверка без требуеммого учета вращений в проекциях
        /// </summary>
        /// <param name="sourceCS">Исходная система координат</param>
        /// <param name="targetCS">Результирующая система координат</param>
        /// <returns>Трансформация</returns>
        private static TransformList directTransform(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            // Makes three passes over the catalogue, and each stricter match is tried over the
            // whole list before a looser one: exact match first, then ignoring storage units, then
            // ignoring units and axis orientation.
            foreach (SRSTransform t in Transforms)
            {
                //С полным совпадением
                if (t.Source.EqualParams(sourceCS, CsCompareType.CompareAllParams) &&
                    t.Target.EqualParams(targetCS, CsCompareType.CompareAllParams))
                {
                    TransformList tl = new TransformList();
                    tl.Add(t);
                    return tl;
                }
                // A transform stored in the opposite direction can be used when it is inversible;
                // its Inverse() becomes the single step.
                if (t.IsInversible && t.Source.EqualParams(targetCS, CsCompareType.CompareAllParams) &&
                    t.Target.EqualParams(sourceCS, CsCompareType.CompareAllParams))
                {
                    TransformList tl = new TransformList();
                    tl.Add(t.Inverse());
                    return tl;
                }
            }
            
            //с полным совпадением не нашли, ищем без совпадения величин (размерности) осей
            foreach (SRSTransform t in Transforms)
            {
                // This pass tries the forward direction only. Unit differences on either side are
                // bridged by MeasureUnitTransform steps, so the list has one to three entries.
                if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) &&
                    t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits))
                {
                    TransformList tl = new TransformList();
                    if (!t.Source.EqualParams(sourceCS, CsCompareType.CompareAllParams)) { tl.Add(new MeasureUnitTransform(sourceCS, t.Source)); }
                    tl.Add(t);
                    if (!t.Target.EqualParams(targetCS, CsCompareType.CompareAllParams)) { tl.Add(new MeasureUnitTransform(t.Target, targetCS)); }
                    return tl;
                }
            }

            //c учетом который, не совпадающих единиц измерния, осей и их направлений. Именно в этом порядке.

            foreach (SRSTransform t in Transforms)
            {
                if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits|CsCompareType.SkipProjectionAxesOrientation) &&
                    t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits|CsCompareType.SkipProjectionAxesOrientation))
                {

                    // The first forward match ends the search even when resolving its axes returns
                    // null; later catalogue entries are not tried.
                    return resolveStorageUnitsAndAxes(t, sourceCS, targetCS);
                }
                
                if (t.IsInversible && t.Source.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation) &&
                    t.Target.EqualParams(sourceCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
                {
                    // For the reverse match, the list is built around t in its stored direction,
                    // from targetCS to sourceCS, and then inverted step by step.
                    TransformList reverse_tl = resolveStorageUnitsAndAxes(t, targetCS, sourceCS);
                    if (reverse_tl == null) { return null; }
                    // Inverting the chain gives the steps from sourceCS to targetCS; the result of
                    // Inverse is cast to ChainedTransform to take its list.
                    return ((ChainedTransform)new ChainedTransform(targetCS, sourceCS, reverse_tl).Inverse()).CoordinateTransformList;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds sourceCS -&gt; t.Source -&gt; t -&gt; t.Target -&gt; targetCS, adding a step only
        /// where a side differs. A mismatch under SkipProjectionAxesOrientation means storage units
        /// differ and adds a MeasureUnitTransform. A mismatch under SkipStorageUnits means axis
        /// orientation differs and adds an XYQuadrantTransform. For example, if sourceCS differs
        /// from t.Source in units and axes while t.Target equals targetCS, the list is
        /// [MeasureUnitTransform, XYQuadrantTransform, t].
        /// </summary>
        private static TransformList resolveStorageUnitsAndAxes(SRSTransform t, CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            // Repeats the caller's match, so a transform that does not fit gives null here.
            if (t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation) &&
                    t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
            {
                TransformList tl = new TransformList();
                if (!t.Source.EqualParams(sourceCS, CsCompareType.SkipProjectionAxesOrientation)) { tl.Add(new MeasureUnitTransform(sourceCS, t.Source)); }
                // If the quadrant transform cannot be created, the whole route is abandoned and
                // null is returned.
                if (!t.Source.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) && t.Source is ProjectedCoordinateSystem) { SRSTransform tr = XYQuadrantTransform.Create((ProjectedCoordinateSystem)sourceCS, (ProjectedCoordinateSystem)t.Source); if (tr != null) { tl.Add(tr); } else { return null; } }
                tl.Add(t);
                // On the target side the quadrant step comes before the unit step, the reverse of
                // the source side.
                if (!t.Target.EqualParams(targetCS, CsCompareType.SkipStorageUnits) && t.Target is ProjectedCoordinateSystem) { SRSTransform tr = XYQuadrantTransform.Create((ProjectedCoordinateSystem)t.Target, (ProjectedCoordinateSystem)targetCS); if (tr != null) { tl.Add(tr); } else { return null; } }
                if (!t.Target.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation)) { tl.Add(new MeasureUnitTransform(t.Target, targetCS)); }
                return tl;
            }
            return null;
        }

        /// <summary>
        /// Does the same checks without a catalogue transform: a unit step if units differ, then a
        /// quadrant step if both systems are projected and their axes differ. Returns null when the
        /// systems differ beyond units and axis orientation, or when no quadrant transform exists.
        /// When every parameter matches, the list is empty.
        /// </summary>
        private static TransformList resolveStorageUnitsAndAxes(CoordinateSystem sourceCS, CoordinateSystem targetCS)
        {
            if (sourceCS.EqualParams(targetCS, CsCompareType.SkipStorageUnits | CsCompareType.SkipProjectionAxesOrientation))
            {
                TransformList tl = new TransformList();
                if (!sourceCS.EqualParams(targetCS, CsCompareType.SkipProjectionAxesOrientation)) { tl.Add(new MeasureUnitTransform(sourceCS, targetCS)); }
                if (!targetCS.EqualParams(sourceCS, CsCompareType.SkipStorageUnits) && targetCS is ProjectedCoordinateSystem && sourceCS is ProjectedCoordinateSystem) 
                {
                    SRSTransform tr = XYQuadrantTransform.Create((ProjectedCoordinateSystem)sourceCS, (ProjectedCoordinateSystem)targetCS); 
                    if (tr != null) { tl.Add(tr); } else { return null; } 
                }
                return tl;
            }
            return null;
        }
    }
}
