/*
 * Plain data models for elements placed on a page, with public, mutable fields. ElementBase
 * carries the element type, name, frame, address and page id. Subclasses add styling, channel,
 * device or command data by composition. Each constructor allocates its reference-type
 * sub-objects, so a new element has non-null nested objects. Strings stay null and numbers stay at
 * their defaults unless an initializer sets them, as with MDevice.port, TextAlignment and
 * MLevel.markalign.
 */
using System.Collections.Generic;

namespace WelriRia.Clients.Core.Models
{
    public class ElementBase
    {
        public EnumElementType eType;

        public string eName;

        public MFrame frame;

        public string ipaddr;

        public string pageId;

        /// <summary>
        /// Only the frame is allocated here; title, colors and device come from the subclasses.
        /// </summary>
        public ElementBase()
        {
            frame = new MFrame();
        }
    }

    public class TitleElementBase : ElementBase
    {

        public Title title;

        /// <summary>
        /// Title's own constructor allocates its text color, alignment and background, so this one
        /// call yields a fully populated title chain.
        /// </summary>
        public TitleElementBase()
        {
            title = new Title();
        }
    }

    /// <summary>
    /// 静态文本
    /// </summary>
    public class MLabel : TitleElementBase
    {
        /// <summary>
        /// Title also holds a BackgroundColor, so a label carries two separate background objects,
        /// and both are allocated.
        /// </summary>
        public BackgroundColor backgroundColor;

        public MLabel()
        {
            backgroundColor = new BackgroundColor();
        }
    }

    /// <summary>
    /// 按钮
    /// </summary>
    public class MButton : TitleElementBase
    {
        public BackgroundColor backgroundColor;

        public List<CMD> cmd;

        public bool isSystemCmd;

        public int preset;

        public MButton()
        {
            backgroundColor = new BackgroundColor();
            // Starts as an empty list, not null, so callers can add commands or iterate it right
            // away.
            cmd = new List<CMD>();
        }
    }

    public class MCheckButton : TitleElementBase
    {
        public MDevice device;

        public BackgroundColor backgroundColor;


        public List<CMD> cmd;

        public bool isSystemCmd; // 系统命令

        /// <summary>
        /// Not set by the constructor, so it stays null until assigned, unlike the other reference
        /// fields of this class.
        /// </summary>
        public string groupName;

        public SystemCmd systemCmd;

        public MCheckButton()
        {
            device = new MDevice();
            backgroundColor = new BackgroundColor();

            cmd = new List<CMD>();

            systemCmd = new SystemCmd();
        }

    }

    /// <summary>
    /// 图片
    /// </summary>
    public class MImage : ElementBase
    {
        /// <summary>
        /// Because MImage derives from ElementBase, an image embedded in another model also carries
        /// its own frame and element fields.
        /// </summary>
        public ImageContent image;

        public MImage()
        {
            image = new ImageContent();
        }
    }

    /// <summary>
    /// Has no constructor, so imageData is null and imageFillMode is 0 until set.
    /// </summary>
    public class ImageContent
    {
        public string imageData;

        public int imageFillMode;
    }

    /// <summary>
    /// 通道
    /// </summary>
    public class MChan : ElementBase
    {
        public ChanInfo chanInfo;

        public MDevice device;

        public BackgroundColor backgroundColor;

        public TextColor textColor;


        public MChan()
        {
            chanInfo = new ChanInfo();

            device = new MDevice();

            backgroundColor = new BackgroundColor();
            textColor = new TextColor();
        }
    }
    /// <summary>
    /// 预置
    /// </summary>
    public class MPreset : ElementBase
    {
        public PresetInfo presetInfo;

        public MDevice device;

        public MPreset()
        {
            presetInfo = new PresetInfo();
            device = new MDevice();
        }
    }
    /// <summary>
    /// Matrix
    /// </summary>
    public class MatrixEl : ElementBase
    {
        public MatrixInfo matrixInfo;

        public MDevice device;

        public MatrixEl()
        {
            matrixInfo = new MatrixInfo();
            device = new MDevice();
        }
    }
    /// <summary>
    /// Holds the same four sub-objects as MChan (channel, device, background and text color), each
    /// allocated in the constructor.
    /// </summary>
    public class VoiceInput : ElementBase
    {
        public BackgroundColor backgroundColor;

        public TextColor textColor;
        public ChanInfo chanInfo;

        public MDevice device;

        public VoiceInput()
        {
            backgroundColor = new BackgroundColor();
            chanInfo = new ChanInfo();
            device = new MDevice();
            textColor = new TextColor();
        }
    }

    /// <summary>
    /// No constructor or initializers: a new frame sits at origin 0,0 with zero width, height,
    /// radius and border width, and borderColor is null.
    /// </summary>
    public class MFrame
    {
        public double originX;

        public double originY;

        public double width;

        public double height;

        public int orderIndex;

        public int cornerRadius;

        public int borderWidth;

        public string borderColor;
    }

    /// <summary>
    /// 通道信息
    /// </summary>
    public class ChanInfo
    {
        /// <summary>
        /// Both values default to 0 when not set.
        /// </summary>
        public int dir;
        public int chanIndex;

    }

    /// <summary>
    /// 设备信息
    /// </summary>
    public class MDevice
    {
        public string ipAddr;

        /// <summary>
        /// A new device already has port 6001 but a null ipAddr, so only the address must be
        /// supplied.
        /// </summary>
        public int port = 6001;
    }

    /// <summary>
    /// Matrix Info
    /// </summary>
    public class MatrixInfo
    {
        public string inputs;

        public string outputs;
    }

    /// <summary>
    /// Level
    /// </summary>
    public class MLevel : ElementBase
    {
        public ChanInfo chanInfo;

        public MDevice device;

        public Enum_MarkAlign markalign;
        public BackgroundColor backgroundColor;

        public TextColor textColor;


        public MLevel()
        {
            // Levels default to Right mark alignment rather than the enum's default value.
            markalign = Enum_MarkAlign.Right;
            chanInfo = new ChanInfo();

            device = new MDevice();


            backgroundColor = new BackgroundColor();
            textColor = new TextColor();
        }
    }

    public class MMixerGain : ElementBase
    {
        /// <summary>
        /// Uses MixerChanInfo instead of the ChanInfo that the other channel elements use.
        /// </summary>
        public MixerChanInfo chanInfo;

        public MDevice device;

        public BackgroundColor backgroundColor;

        public TextColor textColor;


        public MMixerGain()
        {
            chanInfo = new MixerChanInfo();

            device = new MDevice();
            backgroundColor = new BackgroundColor();
            textColor = new TextColor();
        }
    }


    public class MSlider : ElementBase
    {


        public SliderContent slider;


        public BackgroundColor backgroundColor;

        public TextColor textColor;

        public ChanInfo chanInfo;

        public MDevice device;

        public MSlider()
        {
            slider = new SliderContent();
            backgroundColor = new BackgroundColor();
            chanInfo = new ChanInfo();
            device = new MDevice();
            textColor = new TextColor();
        }

        /// <summary>
        /// A nested type, MSlider.MPlayer, separate from the top-level MPlayer below; it has no
        /// device field.
        /// </summary>
        public class MPlayer : ElementBase
        {
            public BackgroundColor backgroundColor;
            public TitleElementBase title;

            public MPlayer()
            {
                backgroundColor = new BackgroundColor();
                title = new TitleElementBase();
            }
        }
    }

    //Player
    public class MPlayer : ElementBase
    {
        public BackgroundColor backgroundColor;
        /// <summary>
        /// A full TitleElementBase rather than a Title, so it brings its own frame and element
        /// fields, and the text styling is reached through title.title.
        /// </summary>
        public TitleElementBase title;
        public MDevice device;
        public MPlayer()
        {
            backgroundColor = new BackgroundColor();
            title = new TitleElementBase();
            device = new MDevice();
        }
    }
    //Recorder
    public class MRecorder : ElementBase
    {
        public BackgroundColor backgroundColor;
        public TitleElementBase title;

        public MDevice device;

        public MRecorder()
        {
            backgroundColor = new BackgroundColor();
            title = new TitleElementBase();
            device = new MDevice();
        }
    }

    /// <summary>
    /// No constructor: sliderImage stays null and both sizes stay 0 until assigned.
    /// </summary>
    public class SliderContent
    {
        public string sliderImage;

        public double sliderWidth;

        public double sliderHeight;

    }

    public class PresetInfo
    {
        public string presets;
    }

    public class BackgroundColor
    {
        public string normal;
        public string select;
    }

    public class Title
    {
        public string textValue;

        public string fontFamily;

        public double fontSize;

        public bool bold;

        public bool italic;

        public TextColor textColor;

        public TextAlignment textAlignment;

        public BackgroundColor backgroundColor;

        /// <summary>
        /// Allocates the three nested objects; the text, font, size and style flags keep their
        /// defaults (null, 0, false).
        /// </summary>
        public Title()
        {
            textColor = new TextColor();
            textAlignment = new TextAlignment();
            backgroundColor = new BackgroundColor();
        }
    }



    /// <summary>
    /// Holds only a background color, with no title or device.
    /// </summary>
    public class MBorder : ElementBase
    {
        public BackgroundColor backgroundColor;

        public MBorder()
        {
            backgroundColor = new BackgroundColor();
        }
    }

    public class TextColor
    {
        public string normal;

        public string selecte;


    }

    public class TextAlignment
    {
        /// <summary>
        /// Both axes default to 1 rather than 0, so every new Title starts with 1 on each axis.
        /// </summary>
        public int verticalAlignment = 1;
        public int horizontalAlignment = 1;
    }
}
