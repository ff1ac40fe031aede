/*
 * Holds the fixed locations of the four item data text files: editor asset paths under
 * Assets/Resources, and the matching resource names passed to Resources.Load.
 */
using System;
using UnityEngine;

namespace Inventory {
    public static class Global {
        public static String ItemsProperties {
            get {
                return @"Assets/Resources/item_prop.txt";
            }
        }

        public static String ItemsDeclarations {
            get {
                return @"Assets/Resources/item_decl.txt";
            }
        }

        public static String ItemsDefinitions {
            get {
                return @"Assets/Resources/item_list.txt";
            }
        }

        public static String Crafting {
            get {
                return @"Assets/Resources/item_craft.txt";
            }
        }

        /// <summary>
        /// Resources.Load takes a name relative to a Resources folder with the extension left off,
        /// so each of these must stay in step with the path above for the same file.
        /// </summary>
        public static String ItemsPropertiesResource {
            get {
                return @"item_prop";
            }
        }

        public static String ItemsDeclarationsResource {
            get {
                return @"item_decl";
            }
        }

        public static String ItemsDefinitionsResource {
            get {
                return @"item_list";
            }
        }

        public static String CraftingResource {
            get {
                return @"item_craft";
            }
        }
    }
}
