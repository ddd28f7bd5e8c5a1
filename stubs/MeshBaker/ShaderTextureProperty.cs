// Stands in for ShaderTextureProperty from Mesh Baker: a type only, named by the TextureBlender
// interface.
using System;
using System.Collections.Generic;
using System.Linq;
namespace DigitalOpus.MB.Core
{
    public class ShaderTextureProperty
    {
    }
}
