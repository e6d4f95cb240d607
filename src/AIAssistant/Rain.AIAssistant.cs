/*
 * Declares two enums with explicit numeric values for environments and interaction kinds.
 */
namespace Rain.AIAssistant
{
    public enum EnvironmentId
    {
        /// <summary>
        /// At -1, below the named range 1 to 9; default(EnvironmentId) is 0 and matches no member.
        /// </summary>
        UNKNOWN = -1,
        RAIN = 1,
        VELLAVIK = 2,
        CHANGJIANG = 3,
        HUANGHE = 4,
        WIND = 5,
        PELBETIA = 6,
        YUDOU = 7,
        JINGPO = 8,
        MINGQUAN = 9,
    }

    public enum InteractionType
    {
        None = 0,  // 不响应
        DANMU = 1,         // 获取系统“弹幕”数据、发送弹幕
        SUBMISSION = 2,    // 提交数据
        ROLLCALL = 3,      // 签到数据
        QUICKANSWER = 4,   // 抢答数据
        GROUPDISCUSS = 5,  // 分组讨论
        AGENT = 6,         // 代理操作
        REPORT = 7,        // 代理报告服务
        AGENTSTUDENT = 8,  // 代理学生操作
        PAPER = 9,         // 测验
        STUDENTTOOLKIT = 10,  // 学生端工具箱

        /// <summary>
        /// Jumps to 101, leaving 11 to 100 unassigned.
        /// </summary>
        TOOLKIT = 101,     // 工具箱
    }
}
