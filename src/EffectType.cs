/// <summary>
/// Jumps at 100, 108, 112 and 200 leave 107 and 111 unnamed; members after a jump count up from it.
/// </summary>
public enum EffectType
{
    /// <summary>
    /// The @ allows null as a name; at -1 it puts 能力上升 at 0.
    /// </summary>
    @null = -1,

    //BuffItem
    /// <summary>
    /// 能力上升
    /// </summary>
    能力上升 = 0,
    /// <summary>
    /// 能力下降
    /// </summary>
    能力下降,
    /// <summary>
    /// 烟雾弹
    /// </summary>
    烟雾弹,
    /// <summary>
    /// 火苗出现
    /// </summary>
    火苗出现,
    /// <summary>
    /// 立场盾
    /// </summary>
    立场盾,
    /// <summary>
    /// 飞弹爆炸
    /// </summary>
    飞弹爆炸,
    /// <summary>
    /// 顶点聚集
    /// </summary>
    汇聚 = 100,
    /// <summary>
    /// 技能发动
    /// </summary>
    技能发动,
    /// <summary>
    /// 溅射
    /// </summary>
    溅射,
    /// <summary>
    /// 燃烧坑
    /// </summary>
    燃烧坑,
    /// <summary>
    /// 火环
    /// </summary>
    火环,
    /// <summary>
    /// 爆点
    /// </summary>
    爆点,
    /// <summary>
    /// 火焰粒子
    /// </summary>
    火焰粒子,
    /// <summary>
    /// 手雷爆炸
    /// </summary>
    爆炸 = 108,
    /// <summary>
    /// 手雷坑
    /// </summary>
    手雷坑,
    /// <summary>
    /// 闪光弹
    /// </summary>
    闪光弹,
    /// <summary>
    /// 手雷爆炸烟雾
    /// </summary>
    爆炸烟雾 = 112,
    /// <summary>
    /// 随机喷射
    /// </summary>
    喷射,
    /// <summary>
    /// 致盲
    /// </summary>
    致盲 = 200
}
