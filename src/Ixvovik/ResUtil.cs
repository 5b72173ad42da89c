/*
 * Builds Resources paths for UI sprites and maps game values such as star counts, prop colors,
 * appraisal grades and weapon types to sprites, letter grades and Colors. Every method is static
 * except SwitchStar, so callers use the class as a helper without an instance, even though it
 * derives from MonoBehaviour. Sprites are loaded in one of two ways. LoadSpriteWithPath calls
 * Resources.Load directly, while the currency, rank, grade, banner, triangle-frame and weapon-type
 * icons go through ImageCache.Instance.GetSpriteByPath. Many loaders that take a name try a fixed
 * fallback sprite when the first load returns null, and that fallback can itself be null.
 */
using System.Collections.Generic;
using UnityEngine;
using Ixvovik;

namespace Ixvovik
{
    public class ResUtil : MonoBehaviour
    {
        /// <summary>
        /// Each value selects a subfolder in GetCommonPath. The names are folder keys, but up_bar
        /// and lans_icon resolve to folders whose names differ from the value.
        /// </summary>
        public enum CommonPathType
        {
            bar, //普通条
            bord,//边框
            button,//按钮
            down_bar, //底部菜单条
            frame_photo_and_equip,//装备，头像边框
            Icon, //一般图标
            mission_and_friend, //任务和好友的背景
            pro_bar, //进度条
            PropIcons,//道具图标
            pub,  //内容图片公用的
            Stage,   //关卡界面专用
            up_bar,  //顶部菜单条
            WeaponIcons,  //武器图标
            zhangyu,//章鱼图片
            status,//rank grade
            avatars,//avatar
            lans_icon,//lansquenet 图标
        }

        static Dictionary<string, int> ami;

        /// <summary>
        /// Appends the subfolder for type to the shared common textures root, except for lans_icon,
        /// which replaces the whole path with a different root. Each result ends with a slash so
        /// callers can append a bare file name; for example, up_bar yields
        /// "Textures/common/MenuIcon/". An int cast to a value outside the enum matches no case and
        /// gets only the root.
        /// </summary>
        public static string GetCommonPath(CommonPathType type)
        {
            string path = "Textures/common/";
            switch (type)
            {
                case CommonPathType.bar:
                    path += "bar/";
                    break;
                case CommonPathType.bord:
                    path += "bord/";
                    break;
                case CommonPathType.button:
                    path += "button/";
                    break;
                case CommonPathType.down_bar:
                    path += "down_bar/";
                    break;
                case CommonPathType.Icon:
                    path += "Icon/";
                    break;
                case CommonPathType.frame_photo_and_equip:
                    path += "frame_photo_and_equip/";
                    break;
                case CommonPathType.mission_and_friend:
                    path += "mission_and_friend/";
                    break;
                case CommonPathType.pro_bar:
                    path += "pro_bar/";
                    break;
                case CommonPathType.PropIcons:
                    path += "PropIcons/";
                    break;
                case CommonPathType.pub:
                    path += "pub/";
                    break;
                case CommonPathType.Stage:
                    path += "Stage/";
                    break;
                case CommonPathType.up_bar:
                    path += "MenuIcon/";
                    break;
                case CommonPathType.WeaponIcons:
                    path += "WeaponIcons/";
                    break;
                case CommonPathType.zhangyu:
                    path += "zhangyu/";
                    break;
                case CommonPathType.status:
                    path += "status/";
                    break;
                case CommonPathType.avatars:
                    path += "avatars/";
                    break;
                case CommonPathType.lans_icon:
                    // This is an assignment, not +=, so the common root is discarded here.
                    path = "Textures/NewUITextures/Avatars/";
                    break;
            }
            return path;
        }

        /// <summary>
        /// Resources.Load with typeof(Sprite) returns null when no sprite exists at the path, and
        /// the as cast keeps that null. Callers test for it to pick a fallback. The path is
        /// relative to a Resources folder and has no file extension.
        /// </summary>
        public static Sprite LoadSpriteWithPath(string path)
        {
            Sprite spriteRes = Resources.Load(path, typeof(Sprite)) as Sprite;
            return spriteRes;
        }
     
        //获取武器加工/物资交易界面的武器图标
        public static Sprite GetWeaponWidgetIcon(WeaponType type, int i)
        {
            // The first placeholder gets a per-type number and the second gets the caller's index
            // i, so Shotgun with i = 3 produces "Textures/Common/PropIcons/weapon_icon_23". Rifle
            // and any unlisted type both map to 0. No fallback is tried, so a missing icon returns
            // null.
            string typestr = "Textures/Common/PropIcons/weapon_icon_{0}{1}";
            int max = 0;
            switch (type)
            {
                case WeaponType.Rifle:
                    max = 0;
                    break;
                case WeaponType.Snipe:
                    max = 1;
                    break;
                case WeaponType.Shotgun:
                    max = 2;
                    break;
                case WeaponType.MachineGun:
                    max = 3;
                    break;
                default:
                    max = 0;
                    break;
            }
            typestr = string.Format(typestr, max, i);
            return LoadSpriteWithPath(typestr);
        }

        /// <summary>
        /// The frame sprite is named by the appraise string, so "COMMON" gives Frame_COMMON. When
        /// that sprite is missing it falls back to the shared icon_default, which may itself be
        /// null.
        /// </summary>
        public static Sprite GetWeaponWidgeteFrameIcon(string appraise)
        {
            string typestr = "Textures/NewUITextures/WeaponFram/Frame_" + appraise;
            Sprite sprite = LoadSpriteWithPath(typestr);
            if (sprite == null)
            {
                sprite = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return sprite;
        }

        /// <summary>
        /// Same as GetWeaponWidgeteFrameIcon, but it loads the variant whose name ends in _S, with
        /// the same icon_default fallback.
        /// </summary>
        public static Sprite GetWeaponWidgeteFrameIconInStore(string appraise)
        {
            string typestr = "Textures/NewUITextures/WeaponFram/Frame_" + appraise + "_S";
            Sprite sprite = LoadSpriteWithPath(typestr);
            if (sprite == null)
            {
                sprite = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return sprite;
        }
        /// <summary>
        /// Same lookup pattern, using the EquipFrame_ prefix instead of Frame_.
        /// </summary>
        public static Sprite GetWeaponWidgeteEquipFrameIcon(string appraise)
        {
            string typestr = "Textures/NewUITextures/WeaponFram/EquipFrame_" + appraise;
            Sprite sprite = LoadSpriteWithPath(typestr);
            if (sprite == null)
            {
                sprite = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return sprite;
        }
        //获取关卡的简单介绍图片
        public static Sprite GetlevelInfoIcon(string levelname)
        {
            // The level name gets an _icon suffix, so a level named stage1 loads
            // StageIcon/stage1_icon. A missing sprite falls back to icon_default.
            string typestr = "Textures/NewUITextures/StageIcon/" + levelname + "_icon";
            Sprite sprite = LoadSpriteWithPath(typestr);
            if (sprite == null)
            {
                sprite = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return sprite;
        }

        /// <summary>
        /// Converts a star count to a letter grade: 1 to G, counting up to 7 to A, then 8 to S, 9
        /// to SS and 10 to SSS. Zero, negatives and anything above 10 match no case and return
        /// string.Empty. This is the only non-static member, so it needs an instance;
        /// static_SwitchStar gives the same result without one.
        /// </summary>
        public string SwitchStar(int startCount)
        {
            string star = string.Empty;

            switch (startCount)
            {
                case 1:
                    star = "G";
                    break;
                case 2:
                    star = "F";
                    break;
                case 3:
                    star = "E";
                    break;
                case 4:
                    star = "D";
                    break;
                case 5:
                    star = "C";
                    break;
                case 6:
                    star = "B";
                    break;
                case 7:
                    star = "A";
                    break;
                case 8:
                    star = "S";
                    break;
                case 9:
                    star = "SS";
                    break;
                case 10:
                    star = "SSS";
                    break;
            }

            return star;
        }

        /// <summary>
        /// Static copy of SwitchStar with the same table. GetQualityIcon relies on it to turn a
        /// star count into a file name.
        /// </summary>
        public static string static_SwitchStar(int startCount)
        {
            string star = string.Empty;

            switch (startCount)
            {
                case 1:
                    star = "G";
                    break;
                case 2:
                    star = "F";
                    break;
                case 3:
                    star = "E";
                    break;
                case 4:
                    star = "D";
                    break;
                case 5:
                    star = "C";
                    break;
                case 6:
                    star = "B";
                    break;
                case 7:
                    star = "A";
                    break;
                case 8:
                    star = "S";
                    break;
                case 9:
                    star = "SS";
                    break;
                case 10:
                    star = "SSS";
                    break;
            }

            return star;
        }


        /// <summary>
        /// Star 0 returns null without any load. Otherwise the letter grade becomes the file name,
        /// so star 8 loads "Textures/UpgradeSuccseed/S". A count above 10 or below 0 yields an
        /// empty grade, so the path ends at the folder. No fallback is tried.
        /// </summary>
        public static Sprite GetQualityIcon(int star)
        {
            Sprite sprite = null;
            if (star != 0)
            {
                string s = static_SwitchStar(star);
                string path = "Textures/UpgradeSuccseed/";
                sprite = LoadSpriteWithPath(path + s);
            }
            return sprite;
        }

        /// <summary>
        /// A null id returns null without loading anything. Any other id is used directly as the
        /// file name under Common/Decoration, with no fallback.
        /// </summary>
        public static Sprite GetFashionShowSprite(string id)
        {
            Sprite sprite = null;
            if (id != null)
            {
                string path = "Textures/Common/Decoration/";
                sprite = LoadSpriteWithPath(path + id);
            }
            return sprite;
        }
        /// <summary>
        /// 根据金币钻石类型获取图片
        /// </summary>
        /// <param name="typem"></param>
        /// <returns></returns>
        public static Sprite GetMoneyIconByType(int typem)
        {
            // Type 1 returns GetGoldIcon, 2 GetDiamondIcon, 4 GetGoldPKIcon and 5
            // GetChallengeCoinIcon. Every other value, including 3, 0 and negatives, falls through
            // to the gold icon, so an unknown type still gets a sprite.
            if (typem == 1)
            {
                return GetGoldIcon();
            }
            else if (typem == 2)
            {
                return GetDiamondIcon();
            }
            else if (typem == 4)
            {
                return GetGoldPKIcon();
            }
            else if (typem == 5)
            {
                return GetChallengeCoinIcon();
            }
            return GetGoldIcon();
        }

        /// <summary>
        ///  获取军衔Icon
        /// </summary>
        /// <param name="rankIDX">rank.cfg中的ID - 1</param>
        /// <returns></returns>
        public static Sprite GetRankIcon(int rankIDX)
        {
            // rankIDX is appended as a plain decimal after a fixed "rank00", not zero-padded: 3
            // gives rank003 and 12 gives rank0012.
            Sprite sprite = ImageCache.Instance.GetSpriteByPath("Textures/function/status/rank00" + rankIDX);
            return sprite;
        }

        /// <summary>
        /// 获取等级Icon
        /// </summary>
        /// <param name="gradeIDX">grade.cfg中的Idx - 1</param>
        /// <returns></returns>
        public static Sprite GetGradeIcon(int gradeIDX)
        {
            // Same scheme as GetRankIcon with the grade00 prefix, so gradeIDX 5 loads
            // Textures/function/status/grade005.
            Sprite sprite = ImageCache.Instance.GetSpriteByPath("Textures/function/status/grade00" + gradeIDX);
            return sprite;
        }

        /// <summary>
        /// 得到交易所图片
        /// </summary>
        /// <returns></returns>
        public static Sprite GetDiamondIcon()
        {
            // All four currency icons sit in the up_bar folder, which GetCommonPath maps to
            // Textures/common/MenuIcon/. They differ only in file name.
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(GetCommonPath(CommonPathType.up_bar) + "icon_gem");
            return sprite;
        }
        /// <summary>
        /// 获取金币图片
        /// </summary>
        /// <returns></returns>
        public static Sprite GetGoldIcon()
        {
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(GetCommonPath(CommonPathType.up_bar) + "icon_gold");
            return sprite;
        }

        /// <summary>
        /// 获取headseries货币图标
        /// </summary>
        /// <returns></returns>
        public static Sprite GetChallengeCoinIcon()
        {
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(GetCommonPath(CommonPathType.up_bar) + "icon_gold_stage");
            return sprite;
        }

        public static Sprite GetGoldPKIcon()
        {
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(GetCommonPath(CommonPathType.up_bar) + "icon_gold_pk");
            return sprite;
        }


        public static Sprite GetHotIcon(int type)
        {
            // Sets the banner suffix. Type 2 selects g and 3 selects y; every other value,
            // including 1 and 0, keeps r. For example, type 2 loads Textures/common/pub/banner_g.
            string path = "r";
            if (type == 2)
            {
                path = "g";
            }
            else if (type == 3)
            {
                path = "y";
            }
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(GetCommonPath(CommonPathType.pub) + "banner_" + path);
            return sprite;
        }


        /// <summary>
        ///  获取三角形的外边框 并且根据品质颜色不同而变换不同图片
        /// </summary>
        /// <param name="propColor"></param>
        /// <returns></returns>
        public static Sprite GetTriangleSpriteByPropColor(int propColor)
        {
            // The int is cast to PropColor, and only the file name varies within
            // frame_photo_and_equip. Green, Blue and Purple have their own frames. White, Orange
            // and any value outside the enum all share triangle_frame_gray.
            string commonpath = GetCommonPath(CommonPathType.frame_photo_and_equip);
            string fullPath = string.Empty;
            switch ((PropColor)propColor)
            {
                case PropColor.White:
                    fullPath = "triangle_frame_gray"; //原来图片未修改名字 triangle_frame_white
                    break;
                case PropColor.Green:
                    fullPath = "triangle_frame_green";
                    break;
                case PropColor.Blue:
                    fullPath = "triangle_frame_blue";
                    break;
                case PropColor.Purple:
                    fullPath = "triangle_frame_purple";
                    break;
                case PropColor.Orange:
                    fullPath = "triangle_frame_gray";
                    break;
                default:
                    fullPath = "triangle_frame_gray";
                    break;
            }
            Sprite sprite = ImageCache.Instance.GetSpriteByPath(commonpath + fullPath);
            return sprite;
        }


        /// <summary>
        /// 根据星级颜色Level获得字体颜色
        /// </summary>
        /// <param name="slvl">增强等级 0~10</param>
        public static Color GetColorByStarLv(int slvl)
        {
            // Picks one of three tint tiers by level: below 3, 3 to 5, and 6 or above. Values
            // outside 0~10 still land in a tier, with negatives in the first and anything over 10
            // in the last.
            Color retColor = Color.white;
            if (slvl == 1)
            {
                retColor = new Color(0.9019608f, 0.9019608f, 0.9019608f, 1f);
            }
            if (slvl < 3)
            {
                retColor = new Color(0.1372549f, 1f, 0.9215686f, 1f);
            }
            else if (slvl < 6)
            {
                retColor = new Color(0.1960784f, 0.5882353f, 1f, 1f);
            }
            else
            {
                retColor = new Color(0.6470588f, 0.1372549f, 1, 1f);
            }
            return retColor;
        }


        /// <summary>
        /// 根据颜色获得字体颜色
        /// </summary>
        /// <param name="propCfgColor"></param>
        public static Color GetColorByPropColor(int propCfgColor)
        {
            // Any int that matches none of the five listed members leaves Color.white. Every
            // listed color has alpha 1.
            Color retColor = Color.white;
            switch ((PropColor)propCfgColor)
            {
                case PropColor.White:
                    retColor = new Color(0.5333334f, 0.5333334f, 0.5333334f, 1f);
                    break;
                case PropColor.Green:
                    retColor = new Color(0.427450985f, 0.7411765f, 0.2627451f, 1f);
                    break;
                case PropColor.Blue:
                    retColor = new Color(0.2313726f, 0.482352942f, 0.7725491f, 1f);
                    break;
                case PropColor.Purple:
                    retColor = new Color(0.4705882f, 0f, 0.784313738f, 1f);
                    break;
                case PropColor.Orange:
                    retColor = new Color(1f, 0.454901963f, 0.007843138f, 1f);
                    break;
                default:
                    break;
            }
            return retColor;
        }

        /// <summary>
        /// 根据颜色获得描边颜色
        /// </summary>
        /// <param name="propCfgColor"></param>
        public static Color GetLineColorByPropColor(int propCfgColor)
        {
            // The starting value equals the White case, so unmatched inputs get the White outline;
            // GetPropColorByIdOrRevId passes -1 here for a missing record. Every case uses the
            // same partial alpha except Orange, which has alpha 1.
            Color retColor = new Color(0.6627451f, 0.6627451f, 0.6627451f, 0.7843137f);
            switch ((PropColor)propCfgColor)
            {
                case PropColor.White:
                    retColor = new Color(0.6627451f, 0.6627451f, 0.6627451f, 0.7843137f);
                    break;
                case PropColor.Green:
                    retColor = new Color(0.3921569f, 0.8039216f, 0.14117648f, 0.7843137f);
                    break;
                case PropColor.Blue:
                    retColor = new Color(0.17254902f, 0.5529412f, 0.8352941f, 0.7843137f);
                    break;
                case PropColor.Purple:
                    retColor = new Color(0.49803922f, 0f, 0.7921569f, 0.7843137f);
                    break;
                case PropColor.Orange:
                    retColor = new Color(1f, 0.45490196f, 0.007843138f, 1f);
                    break;
            }
            return retColor;
        }

        /// <summary>
        /// 根据颜色评价获得评价图片对应的颜色
        /// </summary>
        public static Color GetWeaponColorByPropColor(string appraise)
        {
            // Matches the appraisal string exactly and case-sensitively. A null or unrecognised
            // string keeps the partly transparent default. The five colors are the same ones the
            // int overload uses: FLAW matches 1, COMMON 2, EXCELLENT 3, PRECISE 4 and PERFECT 5.
            Color retColor = new Color(0.6627451f, 0.6627451f, 0.6627451f, 0.7843137f);
            switch (appraise)
            {
                case "COMMON":
                    retColor = new Color(0.19607843f, 0.78431374f, 0.19607843f, 0.7843137f);
                    break;
                case "EXCELLENT":
                    retColor = new Color(0.21568628f, 0.19607843f, 0.78431374f, 0.7843137f);
                    break;
                case "PRECISE":
                    retColor = new Color(0.47843137f, 0.003921569f, 0.8784314f, 0.7843137f);
                    break;
                case "PERFECT":
                    retColor = new Color(0.9764706f, 0.3529412f, 0.003921569f, 0.7843137f);
                    break;
                case "FLAW":
                    retColor = new Color(0.3764706f, 0.3764706f, 0.3764706f, 0.7843137f);
                    break;
            }
            return retColor;
        }

        /// <summary>
        /// 根据武器评价获得评价图片对应的颜色
        /// </summary>
        public static Color GetWeaponColorByPropColor(int appraise)
        {
            // Int form of the appraisal lookup. 0, 6 and any other value outside 1 to 5 return the
            // default.
            Color retColor = new Color(0.6627451f, 0.6627451f, 0.6627451f, 0.7843137f);
            switch (appraise)
            {
                case 2:
                    retColor = new Color(0.19607843f, 0.78431374f, 0.19607843f, 0.7843137f);
                    break;
                case 3:
                    retColor = new Color(0.21568628f, 0.19607843f, 0.78431374f, 0.7843137f);
                    break;
                case 4:
                    retColor = new Color(0.47843137f, 0.003921569f, 0.8784314f, 0.7843137f);
                    break;
                case 5:
                    retColor = new Color(0.9764706f, 0.3529412f, 0.003921569f, 0.7843137f);
                    break;
                case 1:
                    retColor = new Color(0.3764706f, 0.3764706f, 0.3764706f, 0.7843137f);
                    break;
            }
            return retColor;
        }


        /// <summary>
        /// 获取任务Icon
        /// </summary>
        /// <returns></returns>
        public static Sprite GetMissionIcon(string iconName)
        {
            Sprite spriteResult = null;

            // A missing mission icon falls back to the shared icon_default in PropIcons.
            string path = "Textures/Common/MissionIcons/" + iconName;
            spriteResult = LoadSpriteWithPath(path);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return spriteResult;
        }
        #region 根据道具颜色获得字体颜色的

        /// <summary>
        /// 根据道具颜色获得字体颜色的
        /// </summary>
        /// <returns></returns>
        public static Color GetPropColorByIdOrRevId(int propId, int propRevId = 0)
        {
            // A positive propRevId takes priority, and propId is then not consulted: the record
            // comes from DAO<PropsRev>, and its star field picks the outline. Otherwise propId is
            // looked up through StorageManager.Instance.GetProps, and its color field is used.
            // When either record is missing, -1 is passed to GetLineColorByPropColor instead of a
            // record value.
            if (propRevId > 0)
            {
                PropsRev prop = DAO<PropsRev>.GetById(propRevId);
                if (null == prop)
                {
                    return ResUtil.GetLineColorByPropColor(-1);
                }
                return ResUtil.GetLineColorByPropColor(prop.star);
            }
            else
            {
                Props prop = StorageManager.Instance.GetProps(propId);
                if (null == prop)
                {
                    return ResUtil.GetLineColorByPropColor(-1);
                }
                return ResUtil.GetLineColorByPropColor(prop.color);
            }
        }
        #endregion
        /// <summary>
        /// 获得道具图片
        /// </summary>
        /// <param name="iconName">道具配置中的iconName</param>
        /// <param name="isWeapon">是否是武器 true:武器 false:道具</param>
        /// <returns></returns>
        public static Sprite GetPropIconByIconName(string iconName, bool isWeapon = false)
        {
            // isWeapon only chooses the folder, WeaponIcons or PropIcons. The fallback is the
            // PropIcons icon_default in both cases.
            Sprite spriteResult = null;
            string basePath = null;
            if (isWeapon)
            {
                basePath = "Textures/Common/WeaponIcons/";
            }
            else
            {
                basePath = "Textures/Common/PropIcons/";
            }
            spriteResult = LoadSpriteWithPath(basePath + iconName);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return spriteResult;
        }

        /// <summary>
        /// Loads the WeaponProperty sprite named by weaponData.skillbase.skill_attribute and falls
        /// back to the file named 10 in the same folder. A null weaponData or skillbase throws
        /// before any load.
        /// </summary>
        public static Sprite GetWeaponPropIconByWeaponSubType(WeaponSkillData weaponData, bool isWeapon = false)
        {
            Sprite spriteResult = null;
            string basePath = null;
            if (isWeapon)
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            else
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            spriteResult = LoadSpriteWithPath(basePath + weaponData.skillbase.skill_attribute);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/NewUITextures/WeaponProperty/10");
            }
            return spriteResult;
        }

        /// <summary>
        ///  大屠杀特殊处理
        /// </summary>
        public static Sprite GetWeaponPropIconByWeaponPrimaryType(WeaponInfo weaponinfo, bool isweapon)
        {
            Sprite spriteResult = null;
            string basePath = null;
            if (isweapon)
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            else
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            // The name is a literal "1" followed by s_type's string form, so an s_type that prints
            // as 3 loads WeaponProperty/13. A miss falls back to WeaponProperty/10.
            spriteResult = LoadSpriteWithPath(basePath + "1" + weaponinfo.s_type);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/NewUITextures/WeaponProperty/10");
            }
            return spriteResult;
        }

        /// <summary>
        ///  大屠杀特殊处理
        /// </summary>
        public static Sprite GetWeaponPropIconByWeaponSubType(int property, bool isweapon)
        {
            Sprite spriteResult = null;
            string basePath = null;
            if (isweapon)
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            else
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            // property is used directly as the file name, so 14 loads WeaponProperty/14, with the
            // same 10 fallback.
            spriteResult = LoadSpriteWithPath(basePath + property);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/NewUITextures/WeaponProperty/10");
            }
            return spriteResult;
        }
        /// <summary>
        /// 大屠杀特殊处理
        /// </summary>
        public static Sprite GetWeaponPropIconByWeaponPrimaryType(WeaponData weaponData, bool isweapon = false)
        {
            Sprite spriteResult = null;
            string basePath = null;
            if (isweapon)
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            else
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            // Same "1" + s_type naming as the WeaponInfo overload, applied to WeaponData.
            spriteResult = LoadSpriteWithPath(basePath + "1" + weaponData.s_type);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/NewUITextures/WeaponProperty/10");
            }
            return spriteResult;
        }

        /// <summary>
        /// Loads the same WeaponProperty/10 sprite that the weapon-property lookups use as their
        /// fallback. Returns null if that asset is absent.
        /// </summary>
        public static Sprite DefaultWeaponPropertyIcon()
        {
            Sprite spriteResult = null;
            spriteResult = LoadSpriteWithPath("Textures/NewUITextures/WeaponProperty/10");
            return spriteResult;
        }

        /// <summary>
        /// Unlike the other overloads, isWeapon switches between WeaponIcons and WeaponProperty.
        /// The file name repeats skill_attribute around an underscore, so an attribute of 5 loads
        /// 5_5. A miss falls back to PropIcons/icon_default rather than WeaponProperty/10.
        /// </summary>
        public static Sprite GetWeaponPropIconByWeaponSubType(SkillBase weaponData, bool isWeapon)
        {
            Sprite spriteResult = null;
            string basePath = null;
            if (isWeapon)
            {
                basePath = "Textures/Common/WeaponIcons/";
            }
            else
            {
                basePath = "Textures/NewUITextures/WeaponProperty/";
            }
            spriteResult = LoadSpriteWithPath(basePath + weaponData.skill_attribute + "_" + weaponData.skill_attribute);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return spriteResult;
        }

        /// <summary>
        /// 获得等级评价图片
        /// </summary>
        /// <param name="iconName"></param>
        /// <returns></returns>
        public static Sprite GetAchievementIcon(string iconName)
        {
            Sprite spriteResult = null;
            string basePath = "Textures/Common/AchivementIcons/";
            // A missing achievement icon falls back to PropIcons/icon_default.
            spriteResult = LoadSpriteWithPath(basePath + iconName);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return spriteResult;
        }

        public static Sprite GetLanguageIcon(string iconName)
        {
            Sprite spriteResult = null;
            string basePath = "Textures/Common/LanguageIcons/";
            // Falls back to the auto sprite in the same LanguageIcons folder instead of the shared
            // default.
            spriteResult = LoadSpriteWithPath(basePath + iconName);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/LanguageIcons/auto");
            }
            return spriteResult;
        }
        /// <summary>
        /// 根据道具
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static Sprite GetSmallPropIconByProp(Props prop)
        {
            Sprite spriteResult = null;
            // Prop types 1, 4 and 12 take icon_special from the WeaponIcons folder; every other
            // type takes icon from PropIcons. A null prop throws on prop.type.
            if (prop.type == 1 || 
                prop.type == 4 ||
                prop.type == 12)
            {
                spriteResult = GetPropIconByIconName(prop.icon_special, true);
            }
            else
            {
                spriteResult = GetPropIconByIconName(prop.icon, false);
            }
            return spriteResult;
        }
        public static Sprite GetBigPropIconByProp(Props prop)
        {
            Sprite spriteResult = null;
            // Same type split as GetSmallPropIconByProp, but the weapon types use icon instead of
            // icon_special. The small and big results therefore differ only for types 1, 4 and 12.
            if (prop.type == 1 || 
                prop.type == 4 ||
                prop.type == 12)
            {
                spriteResult = GetPropIconByIconName(prop.icon, true);
            }
            else
            {
                spriteResult = GetPropIconByIconName(prop.icon, false);
            }

            return spriteResult;
        }
        public static Sprite GetSmallPropIconByPropId(int id)
        {
            // The DAO record is passed straight on. A null result would throw inside
            // GetSmallPropIconByProp when it reads prop.type.
            Props prop = DAO<Props>.GetById(id);
            return GetSmallPropIconByProp(prop);
        }

        public static Sprite GetBigPropIconByPropId(int id)
        {
            // Same as GetSmallPropIconByPropId, with the same exposure to a null record, routed to
            // the big-icon selection.
            Props prop = DAO<Props>.GetById(id);
            return GetBigPropIconByProp(prop);
        }

        public static Sprite GetWeaponSmallIconById(int id)
        {
            Sprite spriteResult = null;
            // id goes directly into the file name, so 7 loads WeaponIcons/weapon_256_7. A miss
            // falls back to icon_default.
            string fullPath = string.Format("Textures/Common/WeaponIcons/weapon_256_{0}", id);
            spriteResult = LoadSpriteWithPath(fullPath);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/PropIcons/icon_default");
            }
            return spriteResult;
        }

        public static Sprite GetWeaponTypeSign(int type)
        {
            // The int is cast to UIWeaponType without a range check. Assault and any unmatched
            // value both yield icon_rifle. The pub folder is written out here rather than built
            // with GetCommonPath.
            UIWeaponType wType = (UIWeaponType)type;
            string fullPath = string.Empty;
            switch (wType)
            {
                case UIWeaponType.Assault:
                    fullPath = "icon_rifle";
                    break;
                case UIWeaponType.Sniper:
                    fullPath = "icon_sniper";
                    break;
                case UIWeaponType.Shotgun:
                    fullPath = "icon_shotgun";
                    break;
                case UIWeaponType.Marine:
                    fullPath = "icon_machinegun";
                    break;
                default:
                    fullPath = "icon_rifle";
                    break;
            }
            Sprite sprite = ImageCache.Instance.GetSpriteByPath("Textures/Common/pub/" + fullPath);
            return sprite;
        }




        public static Sprite GetLansSmallById(int lansId)
        {
            // The small form comes from the lans_icon folder, Textures/NewUITextures/Avatars, so
            // id 3 loads aide_3_S there. GetLansLargeById uses the avatars folder under
            // Textures/common instead. None of the lansquenet or avatar loaders has a fallback.
            Sprite spriteResult = LoadSpriteWithPath(GetCommonPath(CommonPathType.lans_icon) + "aide_" + lansId + "_S");
            return spriteResult;
        }

        public static Sprite GetLansLargeById(int lansId)
        {
            Sprite spriteResult = LoadSpriteWithPath(GetCommonPath(CommonPathType.avatars) + "aide_" + lansId + "_L");
            return spriteResult;
        }

        public static Sprite GetLansSkillById(int lansId)
        {
            // id fills the skill_ placeholder, so 2 loads Textures/Pve/Lansquenet/skill_2.
            Sprite spriteResult = LoadSpriteWithPath(string.Format("Textures/Pve/Lansquenet/skill_{0}", lansId));
            return spriteResult;
        }

        public static Sprite GetAvatarLargeById(int avatarId)
        {
            Sprite spriteResult = LoadSpriteWithPath(GetCommonPath(CommonPathType.avatars) + "avatar_1_L");
            return spriteResult;
        }

        public static Sprite GetAvatarSmallById(int avatarId)
        {
            Sprite spriteResult = LoadSpriteWithPath(GetCommonPath(CommonPathType.avatars) + "avatar_1_S");
            return spriteResult;
        }
        public static Sprite GetGveStageSmallIcon(string icon)
        {
            // The small and big stage icons read from the same Coop folder and differ only in
            // their fallback: icon_101_1 here and map_101_1 in GetGveStageBigIcon.
            string path = "Textures/Common/Coop/";
            Sprite spriteResult = LoadSpriteWithPath(path + icon);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/Coop/icon_101_1");
            }
            return spriteResult;
        }
        public static Sprite GetGveStageBigIcon(string icon)
        {
            string path = "Textures/Common/Coop/";
            Sprite spriteResult = LoadSpriteWithPath(path + icon);
            if (spriteResult == null)
            {
                spriteResult = LoadSpriteWithPath("Textures/Common/Coop/map_101_1");
            }
            return spriteResult;
        }
    }
}
