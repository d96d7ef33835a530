/*
 * Describes, per model, how tracked face values drive that model's morphs and Animator parameters,
 * with one group of fields per facial feature. Each group pairs a control-type code with rates and
 * index strings, and some groups add Animator parameter names. Index fields are kept as text so
 * one cell can hold several entries separated by slashes, as the comments describe. Nothing here
 * parses them.
 */
using System;
using UnityEngine;

/// <summary>
/// It is Serializable with public fields, so Unity's serializers fill it by field name; renaming a
/// field breaks matching with stored data.
/// </summary>
[Serializable]
public partial class ModelMorphData
{
    public int ID;	//	自增
    /// <summary>
    /// Names the model a row belongs to; otherwise rows are told apart only by ID.
    /// </summary>
    public string ModelName;//	Unnamed model

    /// <summary>
    /// Control types are declared float, so a code written as 1 or 1.0 in the data reads the same.
    /// </summary>
    public float EyelidCtlType;	//	眼睛开关控制类型     1:双目表情 2:单目表情  0:不控制
    public string EyelidIndex_l;	//	左眼开关索引 多个用”/分开,-1时表示关闭“
    public string EyelidIndex_r;	//	右眼开关索引 多个用”/分开,-1时表示关闭“
    public string Eyelid;	//	动画参数对应111/222/333，多个/分开 强行控制开合度为111 222 333-动作控制参数
    public string EyeWide_Lindex;	//	1代表睁大眼会关闭 0代表睁大眼睛不会关闭
    public string EyelidFloatName;//动画文件的AnimatorParameterName

    public float EyeballCtlType;	//	眼球的控制类型      1:10组眼球表情形式 2:10个眼球朝向动作形式
    public float EyeballRate;	//	控制因子
    public string EyeballIndex_x_L;	//	左右 眼球向左转索引      索引/-1字串倍率
    public string EyeballIndex_x_R;	//	左右 眼球向右转索引      索引/-1字串倍率
    public string EyeballIndex_y_UP;	//	上下 眼球向上转索引      索引/-1字串倍率
    public string EyeballIndex_y_DOWN;	//	上下 眼球向向下转索引    索引/-1字串倍率
    public string EyeballFloatName_X;	//	头部向左右旋转动画参数名称
    public string EyeballFloatName_Y;	//	头部向上下旋转动画参数名称

    public float TangueCtlType;	//	舌头的控制类型      0:不控制 >: id 最大表情值
    public string TangueIndex;	//	舌头表情索引
    public string TangueFloatName;	//	舌头动画参数对应104/0：能力值储存单位、：0》1》2》3》4》5》6》7》8》9》10-动作相反方向控制参数

    public float EyeBrowCtlType;	//	眉毛开关控制类型     1:双目表情 2:单目表情  0:不控制
    /// <summary>
    /// Brows carry two rates, one per direction, where most other groups have a single rate.
    /// </summary>
    public float BrowUpRate;
    public float BrowDownRate;
    public string EyeBrowIndex_l;	//	左上眉索引 多个用”/分开,-1时表示关闭“
    public string EyeBrowIndex_r;	//	右上眉索引 多个用”/分开,-1时表示关闭“
    public string EyeBrowDownIndex;	//	降眉嘴开启下表情(倍率)
    public string EyeBrowUpIndex;	//	升眉嘴关闭下表情(倍率)
    public string BrowsInIndex; //眼眉挤压

    public float MouseLipCtlType;	//	翘/卷起嘴唇（上下）控制类型     1:双目表情 2:单目表情  0:不控制
    public float MouseLipRate;	//	控制因子
    public string MouseLipIndex_Up;	//	上嘴唇被卷起 翘索引/上嘴唇卷起索引 字串倍率
    public string MouseLipIndex_Down;	//	下嘴唇被卷/翘起索引     索引/-1字串倍率
    public string DownLip_OutIndex; //下嘴唇外翻
    public string UpLip_OutIndex; //上嘴唇内卷。

    public float MouseHalfCtlType;	//	撑开/翻转嘴半表情开关控制类型 1:双目表情 2:单目表情  0:不控制
    public float MouseHalfRate;	//	控制因子
    public string MouseHalfIndex_Up;	//	嘴开启半张开 开始/嘴空闭合，空索引时以下嘴上下撑开/翻转）索引/-1字串倍率
    public string MouseHalfIndex_Down;	//	嘴关闭半张开 开始/嘴空闭合，空索引时以下嘴上下撑开/翻转）索引/-1字串倍率

    public float MouseOpenCtlType;	//	MOUTH嘴巴开关控制类型     1:双目表情 2:单目表情  0:不控制
    public float MouseOpenRate;	//	控制因子
    /// <summary>
    /// MouthOpenTypeLevel is a second mode switch for this group, separate from MouseOpenCtlType.
    /// </summary>
    public float MouthOpenTypeLevel;//嘴型开合类型：0开合 1收缩
    public string MouseOpenIndex;	//	*MOUSE嘴索引 无-1  有正整数索引

    public float MouseShapeCtlType;	//	Mouth隐藏嘴型实现开关控制类型     1:双目表情 2:单目表情  0:不控制
    public float MouthShapeRate;	//	控制因子
    public string MouthShapeIndex;	//	Mouth隐藏嘴型实现嘴索引 无-1  有正整数索引  字串倍率

    public float MousePoutCornerCtlType;	//	嘴角左右嘟起 开关控制类型     ：双目表情 2:单目表情  0:不控制
    public float MousePoutCorneRate;	//	控制因子
    public string MousePoutIndex_L;	//	左嘴角嘟起索引
    public string MousePoutIndex_R;	//	右嘴角嘟起索引
    public string MousePoutIndex;	//	嘟唇形状索引   一组之间用“/分开”

    /// <summary>
    /// Cheek puff has no control-type field; each side has only its own rate and index.
    /// </summary>
    public float CheekPuff_L_Rate;	//	左鼓腮 能力因子
    public string CheekPuff_LIndex;	//	左鼓腮 能力索引
    public float CheekPuff_R_Rate;	//	右鼓腮 能力因子
    public string CheekPuff_RIndex;	//	右鼓腮 能力索引

    /// <summary>
    /// This group and the crooked-mouth group add code 3 to the usual 0 to 2 control types.
    /// </summary>
    public float MouseCornerCtlType;	//	嘴角上下控制类型     1:双目表情 2:单目表情  0:不控制 3:能力控制
    public string MouseCornerIndex_l;	//	左上下嘴角嘴角上线索引,向上书写角度为正
    public string MouseCornerIndex_r;	//	左上下嘴角嘴角下线索引,向下书写角度为负
    public string MouseCornerIndex;	//	嘴上扬 XXX/YYY    字串覆盖下的嘴的表情索引 字串倍率

    /// <summary>
    /// The smile group has no rate field; its comments place any multiplier inside the index
    /// strings.
    /// </summary>
    public float MouseSmileCtlType;	//	微笑(左右咧嘴)控制类型     1:双目表情 2:单目表情  0:不控制 
    public string MouseSmileIndex_l;	//	*微笑(左右咧嘴)-左    左索引+覆盖(橡皮） 字串倍率
    public string MouseSmileIndex_r;	//	*微笑(左右咧嘴)-右    右索引/-1+覆盖(橡皮） 字串倍率
    public string MouseSmileIndex;	//	微笑(左右咧嘴)    “-1”意味开合关闭-字串倍率   双目建议用 100*能力索引,单目建议用能力索引

    public float MouseCrookedCtlType;	//	歪嘴控制类型     1:双目表情 2:单目表情  0:不控制 3:能力控制
    public float MouseCrookedRate;	//	控制因子
    public string MouseCrookedIndex_l;	//	左歪嘴-左索引/-1    ,，双目建议用 100*能力索引 找到左嘴角
    public string MouseCrookedIndex_r;	//	左歪嘴-右索引/-1    ,，双目建议用 100*能力索引
    public string CcrookMouth_UpIndex;	//	Discrimination逆歪嘴-上索引/-1 ,，双目建议用 100*能力索引 找到左嘴

    public float SniffCtlType;	//	缩鼻控制类型     1:单目表情 2:双目表情  0:不控制 
    public string SniffIndex;	//	鼻子缩小 字串倍率
    
    /// <summary>
    /// Each rotation axis has both an index string and an Animator parameter name.
    /// </summary>
    public float HeadCtlType;	//	头部动作控制类型     1:单目表情 2:双目表情  0:不控制 
    public string YawIndex;	//	偏航（沿Y轴）索引/自索引倍率
    public string PitchIndex;	//	俯仰（沿X轴）索引/自索引倍率
    public string RollIndex;	//	Rolling翻滚（沿Z轴）索引/自索引倍率
    public string YawFloatName;    //Animator文件的动画参数名字
    public string PitchFloatName;  //Animator文件的动画参数名字
    public string RollFloatName;    //Animator文件的动画参数名字
}
