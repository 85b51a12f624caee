using PelreLin.DranoVel.Common.Utility.Extension;
using System.ComponentModel.DataAnnotations;
namespace PelreLin.DranoVel.ProjectFile
{
  /// <summary>
  /// 載入專案時可能發生的錯誤
  /// </summary>
  public enum ErrorType
  {
    /// <summary>
    /// 專案檔不存在
    /// </summary>
    [Display(Name = "BOP_ERROR_FILE_NOT_EXIT")]
    FileNotExistError,

    /// <summary>
    /// 專案檔案格式錯誤
    /// </summary>
    [Display(Name = "BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG")]
    WrongFileFormatError,

    /// <summary>
    /// 專案檔 Version 不相符
    /// </summary>
    [Display(Name = "BOP_MSG_PROJECT_FILE_VERSION_TOO_NEW")]
    VersionInconsistentError,

    /// <summary>
    /// 未知錯誤
    /// </summary>
    [Display(Name = "COM_E_UNKNOWN_ERROR")]
    UnknownError,
  }
}
