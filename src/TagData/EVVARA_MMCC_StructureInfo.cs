/*
 * Defines a structure data type for this driver, creating its member tags as EVVARA_MMCC_TagInfo.
 * Validation checks the member count first, then each member in list order for a valid name and a
 * unique name. It stops at the first failure and returns that code, and for per-member failures it
 * also hands back the failing member through error_member. A return of 0 means every check passed.
 * The public _ExtrainfoList holds offset/length records, but nothing in this file adds to it.
 */
using System;
using System.Collections.Generic;
using BradeVel.BaseClasses.EditDriver.TagData;
using System.Collections;
using BradeVel.BaseClasses.EditDriver.Def;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData
{
    /// <summary>
    /// 構造体定義情報
    /// </summary>
    public class EVVARA_MMCC_StructureInfo
        : BradeVel.BaseClasses.EditDriver.TagData.StructureInfo
    {
        public List<DGVExtrainfo> _ExtrainfoList = new List<DGVExtrainfo>();
        public class DGVExtrainfo
        {
            public uint ulOffset;
            public ushort usLength;

            public DGVExtrainfo()
            {
                ulOffset = 0;
                usLength = 0;
            }
        }

        /// <summary>
        /// Overrides the base factory so that members created through it are this driver's tag type
        /// and share the Unicode setting.
        /// </summary>
        protected override BradeVel.BaseClasses.EditDriver.TagData.TagInfo NewTagInfoHelper()
        {
            return new EVVARA_MMCC_TagInfo(IsUseUnicodeString);
        }

        public EVVARA_MMCC_StructureInfo(bool UseUnicode)
            : base(UseUnicode)
        {

        }

        /// <summary>
        /// データの妥当性チェック
        /// </summary>
        /// <returns>エラーコード</returns>
        public override uint IsValid(out BradeVel.BaseClasses.EditDriver.TagData.TagInfo error_member)
        {
            // This is set to null first, so on success or on a count failure (code 27) the caller
            // receives null.
            error_member = null;
            #region メンバ数の妥当性
            // The structure must have 1 to 100 members, so an empty structure or one with 101
            // members returns 27.
            if (MemberList.Count < 1 || EVVARA_MMCC_TagDataType.EVVARA_MMCC_MAX_STRUCT_MEMBER_NUM < MemberList.Count)
            {
                //　有効な範囲外です】
                return 27;
            }
            #endregion メンバ数の妥当性
            ArrayList TestedMemberNames = new ArrayList();
            foreach (BradeVel.BaseClasses.EditDriver.TagData.TagInfo t in MemberList)
            {
                #region メンバ名称の妥当性
                // A member name must pass the tag-name rules with a limit of 255; the first member
                // that fails is returned with code 29.
                if (!EVVARA_MMCC_TAG_Def.IsValidIECNames(t.Name, 255, EVVARA_MMCC_TAG_Def.TagNameTypes.NAME_TAG, IsUseUnicodeString))
                {
                    error_member = t;
                    return 29;
                }
                #endregion メンバ名称の妥当性
                #region メンバ名称の重複確認
                string MyMemberName = null;
                // Only the text before the first comma is compared when that comma is past
                // position 0. For example, "Speed,1" registers "Speed", so a later "Speed" returns
                // 28. A name that starts with a comma is compared whole.
                int index = t.Name.IndexOf(',');
                if (index > 0)
                {
                    MyMemberName = t.Name.Substring(0, index);
                    if (TestedMemberNames.Contains(MyMemberName))
                    {
                        error_member = t;
                        return 28;
                    }
                    else
                    {
                        TestedMemberNames.Add(MyMemberName);
                    }
                }
                else
                {
                    if (TestedMemberNames.Contains(t.Name))
                    {
                        error_member = t;
                        return 28;
                    }
                    else
                    {
                        TestedMemberNames.Add(t.Name);
                    }
                }
                #endregion メンバ名称の重複確認
            }
            return 0;
        }

    }
}
