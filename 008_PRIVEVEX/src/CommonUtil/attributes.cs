/*
 * Declares four enums of numeric identifiers. The integer, string and date variable enums each
 * number their members from 1 upward in declaration order, so a member's value depends on its
 * position. The version enum sets most values explicitly instead.
 */
using System;

namespace CommonUtil
{
    /// <summary>
    ///     Enum containing all possible integer product variables (def. in encpp.h)
    /// </summary>
    public enum PP_VAR_NUM
    {
        /// <summary>
        /// Numbering starts at 1 and each later member is one more than the one before, so
        /// VAR_EXP_COUNT is 2 and VAR_CUSTOMERID is 29; inserting or reordering a member shifts
        /// every value after it.
        /// </summary>
        VAR_SERIAL_NUM = 1,
        VAR_EXP_COUNT,
        VAR_EXP_LIMIT,
        VAR_LAN_COUNT,
        VAR_LAN_LIMIT,
        VAR_INSTALL_COUNT,
        VAR_INSTALL_LIMIT,
        VAR_AUTHORIZED_COMPS,
        VAR_UDEF_NUM_1,
        VAR_UDEF_NUM_2,
        VAR_UDEF_NUM_3,
        VAR_UDEF_NUM_4,
        VAR_UDEF_NUM_5,
        VAR_LF_CHECKSUM,
        VAR_EZTRIAL_SOFT_BINDING,
        VAR_EZTRIAL_HARD_BINDING,
        VAR_EZTRIAL_COMPNO_THRESHOLD,
        VAR_EZTRIAL_CONVERT_COPIES,
        VAR_EZTRIAL_UPDATE_LAST_TIME,
        VAR_EZTRIAL_COMPNO_ALGORITHMS,
        VAR_EZTRIAL_FILE_VERSION,
        VAR_EZTRIG_FLAGS,
        VAR_EZTRIG_COMPNO_ALGORITHMS,
        VAR_EZTRIG_SEED,
        VAR_EZTRIG_REGKEY2SEED,
        VAR_EZTRIAL_DAYS_TO_RUN,
        VAR_EZTRIAL_TIMES_TO_RUN,
        VAR_LICENSEID,
        VAR_CUSTOMERID
    } ;

    /// <summary>
    ///     Enum containing all possible string product variables (def. in encpp.h)
    /// </summary>
    public enum PP_VAR_CHAR
    {
        /// <summary>
        /// Counts up from 1 in the same way, so VAR_LICENSEPW is 33.
        /// </summary>
        VAR_COMPANY = 1,
        VAR_NAME,
        VAR_ADDRESS1,
        VAR_ADDRESS2,
        VAR_ADDRESS3,
        VAR_PHONE1,
        VAR_PHONE2,
        VAR_SERIAL_TEXT,
        VAR_EXPIRE_TYPE,
        VAR_UDEF_CHAR_1,
        VAR_UDEF_CHAR_2,
        VAR_UDEF_CHAR_3,
        VAR_UDEF_CHAR_4,
        VAR_UDEF_CHAR_5,
        VAR_UDEF_CHAR_6,
        VAR_UDEF_CHAR_7,
        VAR_UDEF_CHAR_8,
        VAR_UDEF_CHAR_9,
        VAR_UDEF_CHAR_10,
        VAR_EZTRIAL_COMPNO_DRIVE,
        VAR_EZTRIAL_SYSDIR_FILENAME,
        VAR_EZTRIG_COMPNO_DRIVE,
        VAR_EZTRIAL_REG_ALIAS1,
        VAR_EZTRIAL_REG_ALIAS2,
        VAR_EZTRIG_DLG_LABELS,
        VAR_AUTOCL_PROXY_ADDR,
        VAR_AUTOCL_URL_VISIT,
        VAR_AUTOCL_URL_BUYNOW,
        VAR_AUTOCL_URL_UNLOCK,
        VAR_AUTOCL_URL_REGISTER,
        VAR_EZTRIAL_COMPNO_FILE,
        VAR_EZTRIG_COMPNO_FILE,
        VAR_LICENSEPW
    } ;

    /// <summary>
    ///     Enum containing all possible date product variables (def. in encpp.h)
    /// </summary>
    public enum PP_VAR_DATE
    {
        /// <summary>
        /// Counts up from 1 as well, so VAR_UDEF_DATE_5 is 9.
        /// </summary>
        VAR_EXP_DATE_SOFT = 1,
        VAR_EXP_DATE_HARD,
        VAR_LAST_DATE,
        VAR_LAST_TIME,
        VAR_UDEF_DATE_1,
        VAR_UDEF_DATE_2,
        VAR_UDEF_DATE_3,
        VAR_UDEF_DATE_4,
        VAR_UDEF_DATE_5
    } ;

	/// <summary>
	///     Enum containing all possible versions
	/// </summary>
	public enum PP_ENUM_VERS
	{
		VAR_PRODUCT = 11,
		/// <summary>
		/// Has no explicit value, so it takes 12, one more than VAR_PRODUCT.
		/// </summary>
		VAR_DISTRIBUTOR,
		VAR_USER_DEF_1 = 10,
		VAR_USER_DEF_2 = 9,
		/// <summary>
		/// Shares the value 10 with VAR_USER_DEF_1, so the two compare equal, and turning 10 back
		/// into a name cannot tell which one was meant.
		/// </summary>
		VAR_USER_DEF_3 = 10,
		VAR_USER_DEF_4 = 5
	} ;
}
