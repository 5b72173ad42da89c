/*
 * Six tree kinds used by the Xcode project editor, with ABSOLUTE first at zero.
 */
using UnityEngine;

namespace UnityEditor.XCodeEditor
{
    public enum TreeEnum
    {
        ABSOLUTE,
        GROUP,
        BUILT_PRODUCTS_DIR,
        DEVELOPER_DIR,
        SDKROOT,
        SOURCE_ROOT
    }
}
