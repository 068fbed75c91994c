using System;
using System.Collections;
using System.Windows.Forms;
using BradeVel.BaseClasses.EditDriver.TagData.Control;
using BradeVel.BaseClasses.EditDriver.TagData;
using BradeVel.Utilities.Result;

namespace BradeVel.Drivers.EVVARA_MMCC.TagData.Control
{
	/// <summary>
	/// EVVARA_MMCC_EditTagControl
	/// </summary>
    public partial class EVVARA_MMCC_EditTagControl : EditTagControl
    {
        /// <summary>
        /// EVVARA_MMCC_EditTagControl
        /// </summary>
        public EVVARA_MMCC_EditTagControl()
        {
            InitializeComponent();

            // Scope is not selectable
            _ScopeList.Visible = false;
            _ScopeNameTitle.Visible = false;
        }

        /// <summary>
        /// Update Data Type List For Basic Type
        /// </summary>
        protected override void UpdateDataTypeList4Basic()
        {
            // No Basic Data Type
        }

        /// <summary>
        /// Update Data Type List For User Defined Type
        /// </summary>
        protected override void UpdateDataTypeList4UserDefined()
        {
            if (_TagFile.DataTypes != null)
            {
                // Sort a copy so the order of _TagFile.DataTypes itself stays unchanged.
                ArrayList sortList = _TagFile.DataTypes.Clone() as ArrayList;

                sortList.Sort(new NameSort());

                // BeginUpdate and EndUpdate must stay paired so the list redraws once, after all
                // items are added.
                _DataTypeList.BeginUpdate();

                foreach (TagDataType dataType in sortList)
                {                           
                    // Data types of type 27 are never offered in the list.
                    if (dataType.Type == 27u)
                        continue;

                    _DataTypeList.Items.Add(dataType.Name);
                }

                _DataTypeList.EndUpdate();
            }
        }

        /// <summary>
        /// Set the Default Data Type Info
        /// </summary>
        protected override void SetDefaultDataTypeInfo()
		{
           	//Modify Tag
		    if (_EditMode && (_OldTagInfo != null))
		        _DataTypeList.Text = _OldTagInfo.TypeName;
            //New Tag
            else
                _DataTypeList.Text = EVVARA_MMCC_TagFile.PreDefinedStuctureNames[0];
        }

		/// <summary>
		/// Set Special Additional Info in Info
		/// </summary>
		/// <param name="Info"></param>		
		/// <returns></returns>
        protected override bool SetAdditionalInfo(BradeVel.BaseClasses.EditDriver.TagData.TagInfo Info)
        {
            Info.Comment = _CommentTxt.Text;
            Info.SetCommentFlag();

            // The up-down control is hexadecimal and capped at 65535, so the cast to uint always
            // gives a value from 0 to 0xFFFF.
            Info.Info1 = (uint)_udCommandCode.Value;

            return true;
        }

		/// <summary>
		/// Update Additional Info in Info
		/// </summary>
        protected override void UpdateAdditionalInfo()
        {
            if ((_OldTagInfo == null) || (!_EditMode))
                return;

            _CommentTxt.Text = _OldTagInfo.Comment;
            // Info1 must lie within the control's 0 to 65535 range, or this assignment throws
            // ArgumentOutOfRangeException.
            _udCommandCode.Value = _OldTagInfo.Info1;
        }
        
		/// <summary>
		/// Check A Valid Tag
		/// </summary>
		/// <param name="info"></param>
		/// <param name="addrInfo"></param>
		/// <returns></returns>
		protected override UInt32 IsValid(BradeVel.BaseClasses.EditDriver.TagData.TagInfo info, object addrInfo)
		{
			bool isModify = false;

			// This is a modification only when editing and the hash key is unchanged.
			if (_EditMode && (_OldTagInfo != null) && (_OldTagInfo.HashKey == info.HashKey))
				isModify = true;

			int i = 0;
			UInt32 cmdCode = UInt32.MaxValue;
			bool hasCode = false;
			bool reMatch = false;

			//Set Command Only Can Unique
			if (_EditMode && (_OldTagInfo != null))
			{
				// The scan stops at the first tag with the same code. That tag must be the one
				// being edited, so a tag may keep its own code.
				for (i = 0; i < _TagFile.TagUdefType.Count; i++)
				{
					cmdCode = (_TagFile.TagUdefType[i] as BradeVel.Drivers.EVVARA_MMCC.TagData.EVVARA_MMCC_TagInfo).Info1;

					if (cmdCode == info.Info1)
					{
						hasCode = true;

						if (_OldTagInfo.HashKey == (_TagFile.TagUdefType[i] as EVVARA_MMCC_TagInfo).HashKey)
						{
							reMatch = true;
							break;
						}
						else
							break;
					}
				}

				//not matched cmdcode
				if (hasCode && !reMatch)
					return 8u;
			}

			cmdCode = UInt32.MaxValue;

			// A new tag is rejected if any user-defined tag already has its code.
			if (!_EditMode && (_OldTagInfo == null))
			{
				for (i = 0; i < _TagFile.TagUdefType.Count; i++)
				{
					cmdCode = (_TagFile.TagUdefType[i] as EVVARA_MMCC_TagInfo).Info1;

					if (cmdCode == info.Info1)
					{
						return 8u;
					}
				}
			}

            return _TagFile.IsValidTagInfo(info, addrInfo, isModify);
		}
    }
}
