namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    /// <summary>
    /// Function codes of the requests that the tunnel packs: FunctionCode_XXXX is 0xXXXX.
    /// </summary>
    public static class ASDataStructure
    {
        public const ushort FunctionCode_0006 = 0x0006;
        public const ushort FunctionCode_4201 = 0x4201;
        public const ushort FunctionCode_4202 = 0x4202;
        public const ushort FunctionCode_4203 = 0x4203;
        public const ushort FunctionCode_4204 = 0x4204;
        public const ushort FunctionCode_4211 = 0x4211;
        public const ushort FunctionCode_4212 = 0x4212;
        public const ushort FunctionCode_4213 = 0x4213;
        public const ushort FunctionCode_4214 = 0x4214;
        public const ushort FunctionCode_4215 = 0x4215;
        public const ushort FunctionCode_4221 = 0x4221;
        public const ushort FunctionCode_4222 = 0x4222;
        public const ushort FunctionCode_4223 = 0x4223;
        public const ushort FunctionCode_4224 = 0x4224;
        public const ushort FunctionCode_4226 = 0x4226;
        public const ushort FunctionCode_4227 = 0x4227;
        public const ushort FunctionCode_4228 = 0x4228;
        public const ushort FunctionCode_4229 = 0x4229;
        public const ushort FunctionCode_422A = 0x422A;
        public const ushort FunctionCode_422B = 0x422B;
        public const ushort FunctionCode_422C = 0x422C;
        public const ushort FunctionCode_4231 = 0x4231;
        public const ushort FunctionCode_4232 = 0x4232;
        public const ushort FunctionCode_4241 = 0x4241;
        public const ushort FunctionCode_4242 = 0x4242;
        public const ushort FunctionCode_4243 = 0x4243;
        public const ushort FunctionCode_4251 = 0x4251;
        public const ushort FunctionCode_4252 = 0x4252;
        public const ushort FunctionCode_4253 = 0x4253;
        public const ushort FunctionCode_4254 = 0x4254;
        public const ushort FunctionCode_4255 = 0x4255;
        public const ushort FunctionCode_4256 = 0x4256;
        public const ushort FunctionCode_4257 = 0x4257;
        public const ushort FunctionCode_4258 = 0x4258;
        public const ushort FunctionCode_425B = 0x425B;
        public const ushort FunctionCode_425D = 0x425D;
        public const ushort FunctionCode_425E = 0x425E;
        public const ushort FunctionCode_4261 = 0x4261;
        public const ushort FunctionCode_4262 = 0x4262;
        public const ushort FunctionCode_4263 = 0x4263;
        public const ushort FunctionCode_4264 = 0x4264;
        public const ushort FunctionCode_4265 = 0x4265;
        public const ushort FunctionCode_4266 = 0x4266;
        public const ushort FunctionCode_4267 = 0x4267;
        public const ushort FunctionCode_4268 = 0x4268;
        public const ushort FunctionCode_4269 = 0x4269;
        public const ushort FunctionCode_426A = 0x426A;
        public const ushort FunctionCode_4271 = 0x4271;
        public const ushort FunctionCode_4272 = 0x4272;
        public const ushort FunctionCode_4273 = 0x4273;
        public const ushort FunctionCode_4274 = 0x4274;
        public const ushort FunctionCode_4275 = 0x4275;
        public const ushort FunctionCode_4276 = 0x4276;
        public const ushort FunctionCode_4277 = 0x4277;
        public const ushort FunctionCode_4278 = 0x4278;
        public const ushort FunctionCode_42E2 = 0x42E2;
    }
}
