#pragma warning disable 1591

namespace MobileTAv4.Droid {
    
    
    public partial class Resource {
        
        public partial class Drawable
        {
            
            // aapt resource value: 0x7f070006
            public const int abc_ab_share_pack_mtrl_alpha = 2131165190;
            
            // aapt resource value: 0x7f070007
            public const int abc_action_bar_item_background_material = 2131165191;
            
            // aapt resource value: 0x7f070008
            public const int abc_btn_borderless_material = 2131165192;
            
            // aapt resource value: 0x7f070009
            public const int abc_btn_check_material = 2131165193;
            
            // aapt resource value: 0x7f07000a
            public const int abc_btn_check_material_anim = 2131165194;
            
            // aapt resource value: 0x7f07000b
            public const int abc_btn_check_to_on_mtrl_000 = 2131165195;
            
            // aapt resource value: 0x7f07000c
            public const int abc_btn_check_to_on_mtrl_015 = 2131165196;
            
            // aapt resource value: 0x7f07000d
            public const int abc_btn_colored_material = 2131165197;
            
            // aapt resource value: 0x7f07000e
            public const int abc_btn_default_mtrl_shape = 2131165198;
            
            // aapt resource value: 0x7f07000f
            public const int abc_btn_radio_material = 2131165199;
            
            // aapt resource value: 0x7f070010
            public const int abc_btn_radio_material_anim = 2131165200;
            
            // aapt resource value: 0x7f070011
            public const int abc_btn_radio_to_on_mtrl_000 = 2131165201;
            
            // aapt resource value: 0x7f070012
            public const int abc_btn_radio_to_on_mtrl_015 = 2131165202;
            
            // aapt resource value: 0x7f070013
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131165203;
            
            // aapt resource value: 0x7f070014
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131165204;
            
            // aapt resource value: 0x7f070015
            public const int abc_cab_background_internal_bg = 2131165205;
            
            // aapt resource value: 0x7f070016
            public const int abc_cab_background_top_material = 2131165206;
            
            // aapt resource value: 0x7f070017
            public const int abc_cab_background_top_mtrl_alpha = 2131165207;
            
            // aapt resource value: 0x7f070018
            public const int abc_control_background_material = 2131165208;
            
            // aapt resource value: 0x7f070019
            public const int abc_dialog_material_background = 2131165209;
            
            // aapt resource value: 0x7f07001a
            public const int abc_edit_text_material = 2131165210;
            
            // aapt resource value: 0x7f07001b
            public const int abc_ic_ab_back_material = 2131165211;
            
            // aapt resource value: 0x7f07001c
            public const int abc_ic_arrow_drop_right_black_24dp = 2131165212;
            
            // aapt resource value: 0x7f07001d
            public const int abc_ic_clear_material = 2131165213;
            
            // aapt resource value: 0x7f07001e
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131165214;
            
            // aapt resource value: 0x7f07001f
            public const int abc_ic_go_search_api_material = 2131165215;
            
            // aapt resource value: 0x7f070020
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131165216;
            
            // aapt resource value: 0x7f070021
            public const int abc_ic_menu_cut_mtrl_alpha = 2131165217;
            
            // aapt resource value: 0x7f070022
            public const int abc_ic_menu_overflow_material = 2131165218;
            
            // aapt resource value: 0x7f070023
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131165219;
            
            // aapt resource value: 0x7f070024
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131165220;
            
            // aapt resource value: 0x7f070025
            public const int abc_ic_menu_share_mtrl_alpha = 2131165221;
            
            // aapt resource value: 0x7f070026
            public const int abc_ic_search_api_material = 2131165222;
            
            // aapt resource value: 0x7f070027
            public const int abc_ic_voice_search_api_material = 2131165223;
            
            // aapt resource value: 0x7f070028
            public const int abc_item_background_holo_dark = 2131165224;
            
            // aapt resource value: 0x7f070029
            public const int abc_item_background_holo_light = 2131165225;
            
            // aapt resource value: 0x7f07002a
            public const int abc_list_divider_material = 2131165226;
            
            // aapt resource value: 0x7f07002b
            public const int abc_list_divider_mtrl_alpha = 2131165227;
            
            // aapt resource value: 0x7f07002c
            public const int abc_list_focused_holo = 2131165228;
            
            // aapt resource value: 0x7f07002d
            public const int abc_list_longpressed_holo = 2131165229;
            
            // aapt resource value: 0x7f07002e
            public const int abc_list_pressed_holo_dark = 2131165230;
            
            // aapt resource value: 0x7f07002f
            public const int abc_list_pressed_holo_light = 2131165231;
            
            // aapt resource value: 0x7f070030
            public const int abc_list_selector_background_transition_holo_dark = 2131165232;
            
            // aapt resource value: 0x7f070031
            public const int abc_list_selector_background_transition_holo_light = 2131165233;
            
            // aapt resource value: 0x7f070032
            public const int abc_list_selector_disabled_holo_dark = 2131165234;
            
            // aapt resource value: 0x7f070033
            public const int abc_list_selector_disabled_holo_light = 2131165235;
            
            // aapt resource value: 0x7f070034
            public const int abc_list_selector_holo_dark = 2131165236;
            
            // aapt resource value: 0x7f070035
            public const int abc_list_selector_holo_light = 2131165237;
            
            // aapt resource value: 0x7f070036
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131165238;
            
            // aapt resource value: 0x7f070037
            public const int abc_popup_background_mtrl_mult = 2131165239;
            
            // aapt resource value: 0x7f070038
            public const int abc_ratingbar_indicator_material = 2131165240;
            
            // aapt resource value: 0x7f070039
            public const int abc_ratingbar_material = 2131165241;
            
            // aapt resource value: 0x7f07003a
            public const int abc_ratingbar_small_material = 2131165242;
            
            // aapt resource value: 0x7f07003b
            public const int abc_scrubber_control_off_mtrl_alpha = 2131165243;
            
            // aapt resource value: 0x7f07003c
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131165244;
            
            // aapt resource value: 0x7f07003d
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131165245;
            
            // aapt resource value: 0x7f07003e
            public const int abc_scrubber_primary_mtrl_alpha = 2131165246;
            
            // aapt resource value: 0x7f07003f
            public const int abc_scrubber_track_mtrl_alpha = 2131165247;
            
            // aapt resource value: 0x7f070040
            public const int abc_seekbar_thumb_material = 2131165248;
            
            // aapt resource value: 0x7f070041
            public const int abc_seekbar_tick_mark_material = 2131165249;
            
            // aapt resource value: 0x7f070042
            public const int abc_seekbar_track_material = 2131165250;
            
            // aapt resource value: 0x7f070043
            public const int abc_spinner_mtrl_am_alpha = 2131165251;
            
            // aapt resource value: 0x7f070044
            public const int abc_spinner_textfield_background_material = 2131165252;
            
            // aapt resource value: 0x7f070045
            public const int abc_star_black_48dp = 2131165253;
            
            // aapt resource value: 0x7f070046
            public const int abc_star_half_black_48dp = 2131165254;
            
            // aapt resource value: 0x7f070047
            public const int abc_switch_thumb_material = 2131165255;
            
            // aapt resource value: 0x7f070048
            public const int abc_switch_track_mtrl_alpha = 2131165256;
            
            // aapt resource value: 0x7f070049
            public const int abc_tab_indicator_material = 2131165257;
            
            // aapt resource value: 0x7f07004a
            public const int abc_tab_indicator_mtrl_alpha = 2131165258;
            
            // aapt resource value: 0x7f07004b
            public const int abc_text_cursor_material = 2131165259;
            
            // aapt resource value: 0x7f07004c
            public const int abc_text_select_handle_left_mtrl = 2131165260;
            
            // aapt resource value: 0x7f07004d
            public const int abc_text_select_handle_middle_mtrl = 2131165261;
            
            // aapt resource value: 0x7f07004e
            public const int abc_text_select_handle_right_mtrl = 2131165262;
            
            // aapt resource value: 0x7f07004f
            public const int abc_textfield_activated_mtrl_alpha = 2131165263;
            
            // aapt resource value: 0x7f070050
            public const int abc_textfield_default_mtrl_alpha = 2131165264;
            
            // aapt resource value: 0x7f070051
            public const int abc_textfield_search_activated_mtrl_alpha = 2131165265;
            
            // aapt resource value: 0x7f070052
            public const int abc_textfield_search_default_mtrl_alpha = 2131165266;
            
            // aapt resource value: 0x7f070053
            public const int abc_textfield_search_material = 2131165267;
            
            // aapt resource value: 0x7f070054
            public const int abc_vector_test = 2131165268;
            
            // aapt resource value: 0x7f070055
            public const int AC7000 = 2131165269;
            
            // aapt resource value: 0x7f070056
            public const int ad16 = 2131165270;
            
            // aapt resource value: 0x7f070057
            public const int Announcement_c = 2131165271;
            
            // aapt resource value: 0x7f070058
            public const int AssignSetting = 2131165272;
            
            // aapt resource value: 0x7f070059
            public const int AssignSetting_c = 2131165273;
            
            // aapt resource value: 0x7f07005a
            public const int avd_hide_password = 2131165274;
            
            // aapt resource value: 0x7f07005b
            public const int avd_show_password = 2131165275;
            
            // aapt resource value: 0x7f07005c
            public const int BLE = 2131165276;
            
            // aapt resource value: 0x7f07005d
            public const int bluetooth = 2131165277;
            
            // aapt resource value: 0x7f07005e
            public const int bluetooth_w135 = 2131165278;
            
            // aapt resource value: 0x7f07005f
            public const int bluetooth_w135_th = 2131165279;
            
            // aapt resource value: 0x7f070060
            public const int briefcase_white = 2131165280;
            
            // aapt resource value: 0x7f070061
            public const int btle = 2131165281;
            
            // aapt resource value: 0x7f070062
            public const int btn_checkbox_checked_mtrl = 2131165282;
            
            // aapt resource value: 0x7f070063
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131165283;
            
            // aapt resource value: 0x7f070064
            public const int btn_checkbox_unchecked_mtrl = 2131165284;
            
            // aapt resource value: 0x7f070065
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131165285;
            
            // aapt resource value: 0x7f070066
            public const int btn_radio_off_mtrl = 2131165286;
            
            // aapt resource value: 0x7f070067
            public const int btn_radio_off_to_on_mtrl_animation = 2131165287;
            
            // aapt resource value: 0x7f070068
            public const int btn_radio_on_mtrl = 2131165288;
            
            // aapt resource value: 0x7f070069
            public const int btn_radio_on_to_off_mtrl_animation = 2131165289;
            
            // aapt resource value: 0x7f07006a
            public const int calendar = 2131165290;
            
            // aapt resource value: 0x7f07006b
            public const int calendar_bg_selector = 2131165291;
            
            // aapt resource value: 0x7f07006c
            public const int calendar_icon = 2131165292;
            
            // aapt resource value: 0x7f07006d
            public const int chart_icon = 2131165293;
            
            // aapt resource value: 0x7f07006e
            public const int checkmark_circle_outline = 2131165294;
            
            // aapt resource value: 0x7f07006f
            public const int china = 2131165295;
            
            // aapt resource value: 0x7f070070
            public const int clear_button = 2131165296;
            
            // aapt resource value: 0x7f070071
            public const int clock_white = 2131165297;
            
            // aapt resource value: 0x7f070072
            public const int close = 2131165298;
            
            // aapt resource value: 0x7f070073
            public const int close_circle_outline = 2131165299;
            
            // aapt resource value: 0x7f070074
            public const int common_full_open_on_phone = 2131165300;
            
            // aapt resource value: 0x7f070075
            public const int common_google_signin_btn_icon_dark = 2131165301;
            
            // aapt resource value: 0x7f070076
            public const int common_google_signin_btn_icon_dark_focused = 2131165302;
            
            // aapt resource value: 0x7f070077
            public const int common_google_signin_btn_icon_dark_normal = 2131165303;
            
            // aapt resource value: 0x7f070078
            public const int common_google_signin_btn_icon_dark_normal_background = 2131165304;
            
            // aapt resource value: 0x7f070079
            public const int common_google_signin_btn_icon_disabled = 2131165305;
            
            // aapt resource value: 0x7f07007a
            public const int common_google_signin_btn_icon_light = 2131165306;

            // aapt resource value: 0x7f07007b
            public const int common_google_signin_btn_icon_light_focused = 2131165307;

            // aapt resource value: 0x7f07007c
            public const int common_google_signin_btn_icon_light_normal = 2131165308;

            // aapt resource value: 0x7f07007d
            public const int common_google_signin_btn_icon_light_normal_background = 2131165309;

            // aapt resource value: 0x7f07007e
            public const int common_google_signin_btn_text_dark = 2131165310;

            // aapt resource value: 0x7f07007f
            public const int common_google_signin_btn_text_dark_focused = 2131165311;

            // aapt resource value: 0x7f070080
            public const int common_google_signin_btn_text_dark_normal = 2131165312;

            // aapt resource value: 0x7f070081
            public const int common_google_signin_btn_text_dark_normal_background = 2131165313;

            // aapt resource value: 0x7f070082
            public const int common_google_signin_btn_text_disabled = 2131165314;

            // aapt resource value: 0x7f070083
            public const int common_google_signin_btn_text_light = 2131165315;

            // aapt resource value: 0x7f070084
            public const int common_google_signin_btn_text_light_focused = 2131165316;

            // aapt resource value: 0x7f070085
            public const int common_google_signin_btn_text_light_normal = 2131165317;

            // aapt resource value: 0x7f070086
            public const int common_google_signin_btn_text_light_normal_background = 2131165318;

            // aapt resource value: 0x7f070087
            public const int company = 2131165319;

            // aapt resource value: 0x7f070088
            public const int cta_logo = 2131165320;

            // aapt resource value: 0x7f070089
            public const int design_fab_background = 2131165321;

            // aapt resource value: 0x7f07008a
            public const int design_ic_visibility = 2131165322;

            // aapt resource value: 0x7f07008b
            public const int design_ic_visibility_off = 2131165323;

            // aapt resource value: 0x7f07008c
            public const int design_password_eye = 2131165324;

            // aapt resource value: 0x7f07008d
            public const int design_snackbar_background = 2131165325;

            // aapt resource value: 0x7f07008e
            public const int device_bluetooth = 2131165326;

            // aapt resource value: 0x7f07008f
            public const int device_bluetooth_th = 2131165327;

            // aapt resource value: 0x7f070090
            public const int device_bluetooth_thumb = 2131165328;

            // aapt resource value: 0x7f070091
            public const int device_c2Pro = 2131165329;

            // aapt resource value: 0x7f070092
            public const int device_c2Pro_old = 2131165330;

            // aapt resource value: 0x7f070093
            public const int device_c2Pro_th = 2131165331;

            // aapt resource value: 0x7f070094
            public const int device_c2Pro_thumb = 2131165332;

            // aapt resource value: 0x7f070095
            public const int device_c2Pro_thumb_old = 2131165333;

            // aapt resource value: 0x7f070096
            public const int device_oa1000 = 2131165334;

            // aapt resource value: 0x7f070097
            public const int device_oa1000_th = 2131165335;

            // aapt resource value: 0x7f070098
            public const int device_oa1000_thumb = 2131165336;

            // aapt resource value: 0x7f070099
            public const int device_uface5pro = 2131165337;

            // aapt resource value: 0x7f07009a
            public const int device_uface8pro = 2131165338;

            // aapt resource value: 0x7f07009b
            public const int device_wifi = 2131165339;

            // aapt resource value: 0x7f07009c
            public const int device_wifi_th = 2131165340;

            // aapt resource value: 0x7f07009d
            public const int device_wifi_thumb = 2131165341;

            // aapt resource value: 0x7f07009e
            public const int Devices = 2131165342;

            // aapt resource value: 0x7f07009f
            public const int Devices_c = 2131165343;

            // aapt resource value: 0x7f0700a0
            public const int Down = 2131165344;

            // aapt resource value: 0x7f0700a1
            public const int Employees = 2131165345;

            // aapt resource value: 0x7f0700a2
            public const int Employees_c = 2131165346;

            // aapt resource value: 0x7f0700a3
            public const int enterprise = 2131165347;

            // aapt resource value: 0x7f0700a4
            public const int @event = 2131165348;
            
            // aapt resource value: 0x7f0700a5
            public const int face_recognition = 2131165349;
            
            // aapt resource value: 0x7f0700a6
            public const int face_recognition_th = 2131165350;
            
            // aapt resource value: 0x7f0700a7
            public const int FaceDeep5_176 = 2131165351;
            
            // aapt resource value: 0x7f0700a8
            public const int FaceDeep5_176_th = 2131165352;
            
            // aapt resource value: 0x7f0700a9
            public const int FaceDeep5IRT_176 = 2131165353;
            
            // aapt resource value: 0x7f0700aa
            public const int FaceDeep5IRT_176_th = 2131165354;
            
            // aapt resource value: 0x7f0700ab
            public const int finger_scan = 2131165355;
            
            // aapt resource value: 0x7f0700ac
            public const int FiscalYear_c = 2131165356;
            
            // aapt resource value: 0x7f0700ad
            public const int flag_AD = 2131165357;
            
            // aapt resource value: 0x7f0700ae
            public const int flag_AE = 2131165358;
            
            // aapt resource value: 0x7f0700af
            public const int flag_AF = 2131165359;
            
            // aapt resource value: 0x7f0700b0
            public const int flag_AG = 2131165360;
            
            // aapt resource value: 0x7f0700b1
            public const int flag_AH = 2131165361;
            
            // aapt resource value: 0x7f0700b2
            public const int flag_AI = 2131165362;
            
            // aapt resource value: 0x7f0700b3
            public const int flag_AK = 2131165363;
            
            // aapt resource value: 0x7f0700b4
            public const int flag_AL = 2131165364;
            
            // aapt resource value: 0x7f0700b5
            public const int flag_AM = 2131165365;
            
            // aapt resource value: 0x7f0700b6
            public const int flag_AN = 2131165366;
            
            // aapt resource value: 0x7f0700b7
            public const int flag_AO = 2131165367;
            
            // aapt resource value: 0x7f0700b8
            public const int flag_AQ = 2131165368;
            
            // aapt resource value: 0x7f0700b9
            public const int flag_AR = 2131165369;
            
            // aapt resource value: 0x7f0700ba
            public const int flag_AS = 2131165370;
            
            // aapt resource value: 0x7f0700bb
            public const int flag_AT = 2131165371;
            
            // aapt resource value: 0x7f0700bc
            public const int flag_AU = 2131165372;
            
            // aapt resource value: 0x7f0700bd
            public const int flag_AW = 2131165373;
            
            // aapt resource value: 0x7f0700be
            public const int flag_AX = 2131165374;
            
            // aapt resource value: 0x7f0700bf
            public const int flag_AZ = 2131165375;
            
            // aapt resource value: 0x7f0700c0
            public const int flag_BA = 2131165376;
            
            // aapt resource value: 0x7f0700c1
            public const int flag_BB = 2131165377;
            
            // aapt resource value: 0x7f0700c2
            public const int flag_BD = 2131165378;
            
            // aapt resource value: 0x7f0700c3
            public const int flag_BE = 2131165379;
            
            // aapt resource value: 0x7f0700c4
            public const int flag_BF = 2131165380;
            
            // aapt resource value: 0x7f0700c5
            public const int flag_BG = 2131165381;
            
            // aapt resource value: 0x7f0700c6
            public const int flag_BH = 2131165382;
            
            // aapt resource value: 0x7f0700c7
            public const int flag_BI = 2131165383;
            
            // aapt resource value: 0x7f0700c8
            public const int flag_BJ = 2131165384;
            
            // aapt resource value: 0x7f0700c9
            public const int flag_BL = 2131165385;
            
            // aapt resource value: 0x7f0700ca
            public const int flag_BM = 2131165386;
            
            // aapt resource value: 0x7f0700cb
            public const int flag_BN = 2131165387;
            
            // aapt resource value: 0x7f0700cc
            public const int flag_BO = 2131165388;
            
            // aapt resource value: 0x7f0700cd
            public const int flag_BQ = 2131165389;
            
            // aapt resource value: 0x7f0700ce
            public const int flag_BR = 2131165390;
            
            // aapt resource value: 0x7f0700cf
            public const int flag_BS = 2131165391;
            
            // aapt resource value: 0x7f0700d0
            public const int flag_BT = 2131165392;
            
            // aapt resource value: 0x7f0700d1
            public const int flag_BV = 2131165393;
            
            // aapt resource value: 0x7f0700d2
            public const int flag_BW = 2131165394;
            
            // aapt resource value: 0x7f0700d3
            public const int flag_BY = 2131165395;
            
            // aapt resource value: 0x7f0700d4
            public const int flag_BZ = 2131165396;
            
            // aapt resource value: 0x7f0700d5
            public const int flag_CA = 2131165397;
            
            // aapt resource value: 0x7f0700d6
            public const int flag_CC = 2131165398;
            
            // aapt resource value: 0x7f0700d7
            public const int flag_CD = 2131165399;
            
            // aapt resource value: 0x7f0700d8
            public const int flag_CF = 2131165400;

            // aapt resource value: 0x7f0700d9
            public const int flag_CG = 2131165401;

            // aapt resource value: 0x7f0700da
            public const int flag_CH = 2131165402;

            // aapt resource value: 0x7f0700db
            public const int flag_CI = 2131165403;

            // aapt resource value: 0x7f0700dc
            public const int flag_CK = 2131165404;

            // aapt resource value: 0x7f0700dd
            public const int flag_CL = 2131165405;

            // aapt resource value: 0x7f0700de
            public const int flag_CM = 2131165406;

            // aapt resource value: 0x7f0700df
            public const int flag_CN = 2131165407;

            // aapt resource value: 0x7f0700e0
            public const int flag_CO = 2131165408;

            // aapt resource value: 0x7f0700e1
            public const int flag_CR = 2131165409;

            // aapt resource value: 0x7f0700e2
            public const int flag_CU = 2131165410;

            // aapt resource value: 0x7f0700e3
            public const int flag_CV = 2131165411;

            // aapt resource value: 0x7f0700e4
            public const int flag_CW = 2131165412;

            // aapt resource value: 0x7f0700e5
            public const int flag_CX = 2131165413;

            // aapt resource value: 0x7f0700e6
            public const int flag_CY = 2131165414;

            // aapt resource value: 0x7f0700e7
            public const int flag_CZ = 2131165415;

            // aapt resource value: 0x7f0700e8
            public const int flag_DE = 2131165416;

            // aapt resource value: 0x7f0700e9
            public const int flag_DJ = 2131165417;

            // aapt resource value: 0x7f0700ea
            public const int flag_DK = 2131165418;

            // aapt resource value: 0x7f0700eb
            public const int flag_DM = 2131165419;

            // aapt resource value: 0x7f0700ec
            public const int flag_DO = 2131165420;

            // aapt resource value: 0x7f0700ed
            public const int flag_DZ = 2131165421;

            // aapt resource value: 0x7f0700ee
            public const int flag_EC = 2131165422;

            // aapt resource value: 0x7f0700ef
            public const int flag_EE = 2131165423;

            // aapt resource value: 0x7f0700f0
            public const int flag_EG = 2131165424;

            // aapt resource value: 0x7f0700f1
            public const int flag_EH = 2131165425;

            // aapt resource value: 0x7f0700f2
            public const int flag_ER = 2131165426;

            // aapt resource value: 0x7f0700f3
            public const int flag_ES = 2131165427;

            // aapt resource value: 0x7f0700f4
            public const int flag_ET = 2131165428;

            // aapt resource value: 0x7f0700f5
            public const int flag_EU = 2131165429;

            // aapt resource value: 0x7f0700f6
            public const int flag_FI = 2131165430;

            // aapt resource value: 0x7f0700f7
            public const int flag_FJ = 2131165431;

            // aapt resource value: 0x7f0700f8
            public const int flag_FK = 2131165432;

            // aapt resource value: 0x7f0700f9
            public const int flag_FM = 2131165433;

            // aapt resource value: 0x7f0700fa
            public const int flag_FO = 2131165434;

            // aapt resource value: 0x7f0700fb
            public const int flag_FR = 2131165435;

            // aapt resource value: 0x7f0700fc
            public const int flag_GA = 2131165436;

            // aapt resource value: 0x7f0700fd
            public const int flag_GB = 2131165437;

            // aapt resource value: 0x7f0700fe
            public const int flag_GD = 2131165438;

            // aapt resource value: 0x7f0700ff
            public const int flag_GE = 2131165439;

            // aapt resource value: 0x7f070100
            public const int flag_GF = 2131165440;

            // aapt resource value: 0x7f070101
            public const int flag_GG = 2131165441;

            // aapt resource value: 0x7f070102
            public const int flag_GH = 2131165442;

            // aapt resource value: 0x7f070103
            public const int flag_GI = 2131165443;

            // aapt resource value: 0x7f070104
            public const int flag_GL = 2131165444;

            // aapt resource value: 0x7f070105
            public const int flag_GM = 2131165445;

            // aapt resource value: 0x7f070106
            public const int flag_GN = 2131165446;

            // aapt resource value: 0x7f070107
            public const int flag_GP = 2131165447;

            // aapt resource value: 0x7f070108
            public const int flag_GQ = 2131165448;

            // aapt resource value: 0x7f070109
            public const int flag_GR = 2131165449;

            // aapt resource value: 0x7f07010a
            public const int flag_GS = 2131165450;

            // aapt resource value: 0x7f07010b
            public const int flag_GT = 2131165451;

            // aapt resource value: 0x7f07010c
            public const int flag_GU = 2131165452;

            // aapt resource value: 0x7f07010d
            public const int flag_GW = 2131165453;

            // aapt resource value: 0x7f07010e
            public const int flag_GY = 2131165454;

            // aapt resource value: 0x7f07010f
            public const int flag_HK = 2131165455;

            // aapt resource value: 0x7f070110
            public const int flag_HM = 2131165456;

            // aapt resource value: 0x7f070111
            public const int flag_HN = 2131165457;

            // aapt resource value: 0x7f070112
            public const int flag_HR = 2131165458;

            // aapt resource value: 0x7f070113
            public const int flag_HT = 2131165459;

            // aapt resource value: 0x7f070114
            public const int flag_HU = 2131165460;

            // aapt resource value: 0x7f070115
            public const int flag_IC = 2131165461;

            // aapt resource value: 0x7f070116
            public const int flag_ID = 2131165462;

            // aapt resource value: 0x7f070117
            public const int flag_IE = 2131165463;

            // aapt resource value: 0x7f070118
            public const int flag_IL = 2131165464;

            // aapt resource value: 0x7f070119
            public const int flag_IM = 2131165465;

            // aapt resource value: 0x7f07011a
            public const int flag_IN = 2131165466;

            // aapt resource value: 0x7f07011b
            public const int flag_IO = 2131165467;

            // aapt resource value: 0x7f07011c
            public const int flag_IQ = 2131165468;

            // aapt resource value: 0x7f07011d
            public const int flag_IR = 2131165469;

            // aapt resource value: 0x7f07011e
            public const int flag_IS = 2131165470;

            // aapt resource value: 0x7f07011f
            public const int flag_IT = 2131165471;

            // aapt resource value: 0x7f070120
            public const int flag_JE = 2131165472;

            // aapt resource value: 0x7f070121
            public const int flag_JM = 2131165473;

            // aapt resource value: 0x7f070122
            public const int flag_JO = 2131165474;

            // aapt resource value: 0x7f070123
            public const int flag_JP = 2131165475;

            // aapt resource value: 0x7f070124
            public const int flag_KE = 2131165476;

            // aapt resource value: 0x7f070125
            public const int flag_KG = 2131165477;

            // aapt resource value: 0x7f070126
            public const int flag_KH = 2131165478;

            // aapt resource value: 0x7f070127
            public const int flag_KI = 2131165479;

            // aapt resource value: 0x7f070128
            public const int flag_KM = 2131165480;

            // aapt resource value: 0x7f070129
            public const int flag_KN = 2131165481;

            // aapt resource value: 0x7f07012a
            public const int flag_KP = 2131165482;

            // aapt resource value: 0x7f07012b
            public const int flag_KR = 2131165483;

            // aapt resource value: 0x7f07012c
            public const int flag_KW = 2131165484;

            // aapt resource value: 0x7f07012d
            public const int flag_KY = 2131165485;

            // aapt resource value: 0x7f07012e
            public const int flag_KZ = 2131165486;

            // aapt resource value: 0x7f07012f
            public const int flag_LA = 2131165487;

            // aapt resource value: 0x7f070130
            public const int flag_LB = 2131165488;

            // aapt resource value: 0x7f070131
            public const int flag_LC = 2131165489;

            // aapt resource value: 0x7f070132
            public const int flag_LI = 2131165490;

            // aapt resource value: 0x7f070133
            public const int flag_LK = 2131165491;

            // aapt resource value: 0x7f070134
            public const int flag_LR = 2131165492;

            // aapt resource value: 0x7f070135
            public const int flag_LS = 2131165493;

            // aapt resource value: 0x7f070136
            public const int flag_LT = 2131165494;

            // aapt resource value: 0x7f070137
            public const int flag_LU = 2131165495;

            // aapt resource value: 0x7f070138
            public const int flag_LV = 2131165496;

            // aapt resource value: 0x7f070139
            public const int flag_LY = 2131165497;

            // aapt resource value: 0x7f07013a
            public const int flag_MA = 2131165498;

            // aapt resource value: 0x7f07013b
            public const int flag_MC = 2131165499;

            // aapt resource value: 0x7f07013c
            public const int flag_MD = 2131165500;

            // aapt resource value: 0x7f07013d
            public const int flag_ME = 2131165501;

            // aapt resource value: 0x7f07013e
            public const int flag_MF = 2131165502;

            // aapt resource value: 0x7f07013f
            public const int flag_MG = 2131165503;

            // aapt resource value: 0x7f070140
            public const int flag_MH = 2131165504;

            // aapt resource value: 0x7f070141
            public const int flag_MK = 2131165505;

            // aapt resource value: 0x7f070142
            public const int flag_ML = 2131165506;

            // aapt resource value: 0x7f070143
            public const int flag_MM = 2131165507;

            // aapt resource value: 0x7f070144
            public const int flag_MN = 2131165508;

            // aapt resource value: 0x7f070145
            public const int flag_MO = 2131165509;

            // aapt resource value: 0x7f070146
            public const int flag_MP = 2131165510;

            // aapt resource value: 0x7f070147
            public const int flag_MQ = 2131165511;

            // aapt resource value: 0x7f070148
            public const int flag_MR = 2131165512;

            // aapt resource value: 0x7f070149
            public const int flag_MS = 2131165513;

            // aapt resource value: 0x7f07014a
            public const int flag_MT = 2131165514;

            // aapt resource value: 0x7f07014b
            public const int flag_MU = 2131165515;

            // aapt resource value: 0x7f07014c
            public const int flag_MV = 2131165516;

            // aapt resource value: 0x7f07014d
            public const int flag_MW = 2131165517;

            // aapt resource value: 0x7f07014e
            public const int flag_MX = 2131165518;

            // aapt resource value: 0x7f07014f
            public const int flag_MY = 2131165519;

            // aapt resource value: 0x7f070150
            public const int flag_MZ = 2131165520;

            // aapt resource value: 0x7f070151
            public const int flag_NA = 2131165521;

            // aapt resource value: 0x7f070152
            public const int flag_NC = 2131165522;

            // aapt resource value: 0x7f070153
            public const int flag_NE = 2131165523;

            // aapt resource value: 0x7f070154
            public const int flag_NF = 2131165524;

            // aapt resource value: 0x7f070155
            public const int flag_NG = 2131165525;

            // aapt resource value: 0x7f070156
            public const int flag_NI = 2131165526;

            // aapt resource value: 0x7f070157
            public const int flag_NL = 2131165527;

            // aapt resource value: 0x7f070158
            public const int flag_NO = 2131165528;

            // aapt resource value: 0x7f070159
            public const int flag_NP = 2131165529;

            // aapt resource value: 0x7f07015a
            public const int flag_NR = 2131165530;

            // aapt resource value: 0x7f07015b
            public const int flag_NU = 2131165531;

            // aapt resource value: 0x7f07015c
            public const int flag_NY = 2131165532;

            // aapt resource value: 0x7f07015d
            public const int flag_NZ = 2131165533;

            // aapt resource value: 0x7f07015e
            public const int flag_OM = 2131165534;

            // aapt resource value: 0x7f07015f
            public const int flag_PA = 2131165535;

            // aapt resource value: 0x7f070160
            public const int flag_PE = 2131165536;

            // aapt resource value: 0x7f070161
            public const int flag_PF = 2131165537;

            // aapt resource value: 0x7f070162
            public const int flag_PG = 2131165538;

            // aapt resource value: 0x7f070163
            public const int flag_PH = 2131165539;

            // aapt resource value: 0x7f070164
            public const int flag_PK = 2131165540;

            // aapt resource value: 0x7f070165
            public const int flag_PL = 2131165541;

            // aapt resource value: 0x7f070166
            public const int flag_PM = 2131165542;

            // aapt resource value: 0x7f070167
            public const int flag_PN = 2131165543;

            // aapt resource value: 0x7f070168
            public const int flag_PR = 2131165544;

            // aapt resource value: 0x7f070169
            public const int flag_PS = 2131165545;

            // aapt resource value: 0x7f07016a
            public const int flag_PT = 2131165546;

            // aapt resource value: 0x7f07016b
            public const int flag_PW = 2131165547;

            // aapt resource value: 0x7f07016c
            public const int flag_PY = 2131165548;

            // aapt resource value: 0x7f07016d
            public const int flag_QA = 2131165549;

            // aapt resource value: 0x7f07016e
            public const int flag_RE = 2131165550;

            // aapt resource value: 0x7f07016f
            public const int flag_RO = 2131165551;

            // aapt resource value: 0x7f070170
            public const int flag_RS = 2131165552;

            // aapt resource value: 0x7f070171
            public const int flag_RU = 2131165553;

            // aapt resource value: 0x7f070172
            public const int flag_RW = 2131165554;

            // aapt resource value: 0x7f070173
            public const int flag_SA = 2131165555;

            // aapt resource value: 0x7f070174
            public const int flag_SB = 2131165556;

            // aapt resource value: 0x7f070175
            public const int flag_SC = 2131165557;

            // aapt resource value: 0x7f070176
            public const int flag_SD = 2131165558;

            // aapt resource value: 0x7f070177
            public const int flag_SE = 2131165559;

            // aapt resource value: 0x7f070178
            public const int flag_SG = 2131165560;

            // aapt resource value: 0x7f070179
            public const int flag_SH = 2131165561;

            // aapt resource value: 0x7f07017a
            public const int flag_SI = 2131165562;

            // aapt resource value: 0x7f07017b
            public const int flag_SJ = 2131165563;

            // aapt resource value: 0x7f07017c
            public const int flag_SK = 2131165564;

            // aapt resource value: 0x7f07017d
            public const int flag_SL = 2131165565;

            // aapt resource value: 0x7f07017e
            public const int flag_SM = 2131165566;

            // aapt resource value: 0x7f07017f
            public const int flag_SN = 2131165567;

            // aapt resource value: 0x7f070180
            public const int flag_SO = 2131165568;

            // aapt resource value: 0x7f070181
            public const int flag_SR = 2131165569;

            // aapt resource value: 0x7f070182
            public const int flag_SS = 2131165570;

            // aapt resource value: 0x7f070183
            public const int flag_ST = 2131165571;

            // aapt resource value: 0x7f070184
            public const int flag_SV = 2131165572;

            // aapt resource value: 0x7f070185
            public const int flag_SX = 2131165573;

            // aapt resource value: 0x7f070186
            public const int flag_SY = 2131165574;

            // aapt resource value: 0x7f070187
            public const int flag_SZ = 2131165575;

            // aapt resource value: 0x7f070188
            public const int flag_TC = 2131165576;

            // aapt resource value: 0x7f070189
            public const int flag_TD = 2131165577;

            // aapt resource value: 0x7f07018a
            public const int flag_TF = 2131165578;

            // aapt resource value: 0x7f07018b
            public const int flag_TG = 2131165579;

            // aapt resource value: 0x7f07018c
            public const int flag_TH = 2131165580;

            // aapt resource value: 0x7f07018d
            public const int flag_TJ = 2131165581;

            // aapt resource value: 0x7f07018e
            public const int flag_TK = 2131165582;

            // aapt resource value: 0x7f07018f
            public const int flag_TL = 2131165583;

            // aapt resource value: 0x7f070190
            public const int flag_TM = 2131165584;

            // aapt resource value: 0x7f070191
            public const int flag_TN = 2131165585;

            // aapt resource value: 0x7f070192
            public const int flag_TO = 2131165586;

            // aapt resource value: 0x7f070193
            public const int flag_TR = 2131165587;

            // aapt resource value: 0x7f070194
            public const int flag_TT = 2131165588;

            // aapt resource value: 0x7f070195
            public const int flag_TV = 2131165589;

            // aapt resource value: 0x7f070196
            public const int flag_TW = 2131165590;

            // aapt resource value: 0x7f070197
            public const int flag_TZ = 2131165591;

            // aapt resource value: 0x7f070198
            public const int flag_UA = 2131165592;

            // aapt resource value: 0x7f070199
            public const int flag_UG = 2131165593;

            // aapt resource value: 0x7f07019a
            public const int flag_UM = 2131165594;

            // aapt resource value: 0x7f07019b
            public const int flag_US = 2131165595;

            // aapt resource value: 0x7f07019c
            public const int flag_UY = 2131165596;

            // aapt resource value: 0x7f07019d
            public const int flag_UZ = 2131165597;

            // aapt resource value: 0x7f07019e
            public const int flag_VA = 2131165598;

            // aapt resource value: 0x7f07019f
            public const int flag_VC = 2131165599;

            // aapt resource value: 0x7f0701a0
            public const int flag_VE = 2131165600;

            // aapt resource value: 0x7f0701a1
            public const int flag_VG = 2131165601;

            // aapt resource value: 0x7f0701a2
            public const int flag_VI = 2131165602;

            // aapt resource value: 0x7f0701a3
            public const int flag_VN = 2131165603;

            // aapt resource value: 0x7f0701a4
            public const int flag_VU = 2131165604;

            // aapt resource value: 0x7f0701a5
            public const int flag_WF = 2131165605;

            // aapt resource value: 0x7f0701a6
            public const int flag_WS = 2131165606;

            // aapt resource value: 0x7f0701a7
            public const int flag_XK = 2131165607;

            // aapt resource value: 0x7f0701a8
            public const int flag_YE = 2131165608;

            // aapt resource value: 0x7f0701a9
            public const int flag_YT = 2131165609;

            // aapt resource value: 0x7f0701aa
            public const int flag_ZA = 2131165610;

            // aapt resource value: 0x7f0701ab
            public const int flag_ZM = 2131165611;

            // aapt resource value: 0x7f0701ac
            public const int flag_ZW = 2131165612;

            // aapt resource value: 0x7f0701ad
            public const int focus_trans = 2131165613;

            // aapt resource value: 0x7f0701ae
            public const int gear = 2131165614;

            // aapt resource value: 0x7f0701af
            public const int googleg_disabled_color_18 = 2131165615;

            // aapt resource value: 0x7f0701b0
            public const int googleg_standard_color_18 = 2131165616;

            // aapt resource value: 0x7f0701b1
            public const int hamburger_menu = 2131165617;

            // aapt resource value: 0x7f0701b2
            public const int Holidays_c = 2131165618;

            // aapt resource value: 0x7f0701b3
            public const int ic512 = 2131165619;

            // aapt resource value: 0x7f0701b4
            public const int ic_arrow_down_24dp = 2131165620;

            // aapt resource value: 0x7f0701b5
            public const int ic_audiotrack_dark = 2131165621;

            // aapt resource value: 0x7f0701b6
            public const int ic_audiotrack_light = 2131165622;

            // aapt resource value: 0x7f0701b7
            public const int ic_checked_checkbox = 2131165623;

            // aapt resource value: 0x7f0701b8
            public const int ic_clock_black_24dp = 2131165624;

            // aapt resource value: 0x7f0701b9
            public const int ic_dialog_close_dark = 2131165625;

            // aapt resource value: 0x7f0701ba
            public const int ic_dialog_close_light = 2131165626;

            // aapt resource value: 0x7f0701bb
            public const int ic_group_collapse_00 = 2131165627;

            // aapt resource value: 0x7f0701bc
            public const int ic_group_collapse_01 = 2131165628;

            // aapt resource value: 0x7f0701bd
            public const int ic_group_collapse_02 = 2131165629;

            // aapt resource value: 0x7f0701be
            public const int ic_group_collapse_03 = 2131165630;

            // aapt resource value: 0x7f0701bf
            public const int ic_group_collapse_04 = 2131165631;

            // aapt resource value: 0x7f0701c0
            public const int ic_group_collapse_05 = 2131165632;

            // aapt resource value: 0x7f0701c1
            public const int ic_group_collapse_06 = 2131165633;

            // aapt resource value: 0x7f0701c2
            public const int ic_group_collapse_07 = 2131165634;

            // aapt resource value: 0x7f0701c3
            public const int ic_group_collapse_08 = 2131165635;

            // aapt resource value: 0x7f0701c4
            public const int ic_group_collapse_09 = 2131165636;

            // aapt resource value: 0x7f0701c5
            public const int ic_group_collapse_10 = 2131165637;

            // aapt resource value: 0x7f0701c6
            public const int ic_group_collapse_11 = 2131165638;

            // aapt resource value: 0x7f0701c7
            public const int ic_group_collapse_12 = 2131165639;

            // aapt resource value: 0x7f0701c8
            public const int ic_group_collapse_13 = 2131165640;

            // aapt resource value: 0x7f0701c9
            public const int ic_group_collapse_14 = 2131165641;

            // aapt resource value: 0x7f0701ca
            public const int ic_group_collapse_15 = 2131165642;

            // aapt resource value: 0x7f0701cb
            public const int ic_group_expand_00 = 2131165643;

            // aapt resource value: 0x7f0701cc
            public const int ic_group_expand_01 = 2131165644;

            // aapt resource value: 0x7f0701cd
            public const int ic_group_expand_02 = 2131165645;

            // aapt resource value: 0x7f0701ce
            public const int ic_group_expand_03 = 2131165646;

            // aapt resource value: 0x7f0701cf
            public const int ic_group_expand_04 = 2131165647;

            // aapt resource value: 0x7f0701d0
            public const int ic_group_expand_05 = 2131165648;

            // aapt resource value: 0x7f0701d1
            public const int ic_group_expand_06 = 2131165649;

            // aapt resource value: 0x7f0701d2
            public const int ic_group_expand_07 = 2131165650;

            // aapt resource value: 0x7f0701d3
            public const int ic_group_expand_08 = 2131165651;

            // aapt resource value: 0x7f0701d4
            public const int ic_group_expand_09 = 2131165652;

            // aapt resource value: 0x7f0701d5
            public const int ic_group_expand_10 = 2131165653;

            // aapt resource value: 0x7f0701d6
            public const int ic_group_expand_11 = 2131165654;

            // aapt resource value: 0x7f0701d7
            public const int ic_group_expand_12 = 2131165655;

            // aapt resource value: 0x7f0701d8
            public const int ic_group_expand_13 = 2131165656;

            // aapt resource value: 0x7f0701d9
            public const int ic_group_expand_14 = 2131165657;

            // aapt resource value: 0x7f0701da
            public const int ic_group_expand_15 = 2131165658;

            // aapt resource value: 0x7f0701db
            public const int ic_keyboard_black_24dp = 2131165659;

            // aapt resource value: 0x7f0701dc
            public const int ic_media_pause_dark = 2131165660;

            // aapt resource value: 0x7f0701dd
            public const int ic_media_pause_light = 2131165661;

            // aapt resource value: 0x7f0701de
            public const int ic_media_play_dark = 2131165662;

            // aapt resource value: 0x7f0701df
            public const int ic_media_play_light = 2131165663;

            // aapt resource value: 0x7f0701e0
            public const int ic_media_stop_dark = 2131165664;

            // aapt resource value: 0x7f0701e1
            public const int ic_media_stop_light = 2131165665;

            // aapt resource value: 0x7f0701e2
            public const int ic_mr_button_connected_00_dark = 2131165666;

            // aapt resource value: 0x7f0701e3
            public const int ic_mr_button_connected_00_light = 2131165667;

            // aapt resource value: 0x7f0701e4
            public const int ic_mr_button_connected_01_dark = 2131165668;

            // aapt resource value: 0x7f0701e5
            public const int ic_mr_button_connected_01_light = 2131165669;

            // aapt resource value: 0x7f0701e6
            public const int ic_mr_button_connected_02_dark = 2131165670;

            // aapt resource value: 0x7f0701e7
            public const int ic_mr_button_connected_02_light = 2131165671;

            // aapt resource value: 0x7f0701e8
            public const int ic_mr_button_connected_03_dark = 2131165672;

            // aapt resource value: 0x7f0701e9
            public const int ic_mr_button_connected_03_light = 2131165673;

            // aapt resource value: 0x7f0701ea
            public const int ic_mr_button_connected_04_dark = 2131165674;

            // aapt resource value: 0x7f0701eb
            public const int ic_mr_button_connected_04_light = 2131165675;

            // aapt resource value: 0x7f0701ec
            public const int ic_mr_button_connected_05_dark = 2131165676;

            // aapt resource value: 0x7f0701ed
            public const int ic_mr_button_connected_05_light = 2131165677;

            // aapt resource value: 0x7f0701ee
            public const int ic_mr_button_connected_06_dark = 2131165678;

            // aapt resource value: 0x7f0701ef
            public const int ic_mr_button_connected_06_light = 2131165679;

            // aapt resource value: 0x7f0701f0
            public const int ic_mr_button_connected_07_dark = 2131165680;

            // aapt resource value: 0x7f0701f1
            public const int ic_mr_button_connected_07_light = 2131165681;

            // aapt resource value: 0x7f0701f2
            public const int ic_mr_button_connected_08_dark = 2131165682;

            // aapt resource value: 0x7f0701f3
            public const int ic_mr_button_connected_08_light = 2131165683;

            // aapt resource value: 0x7f0701f4
            public const int ic_mr_button_connected_09_dark = 2131165684;

            // aapt resource value: 0x7f0701f5
            public const int ic_mr_button_connected_09_light = 2131165685;

            // aapt resource value: 0x7f0701f6
            public const int ic_mr_button_connected_10_dark = 2131165686;

            // aapt resource value: 0x7f0701f7
            public const int ic_mr_button_connected_10_light = 2131165687;

            // aapt resource value: 0x7f0701f8
            public const int ic_mr_button_connected_11_dark = 2131165688;

            // aapt resource value: 0x7f0701f9
            public const int ic_mr_button_connected_11_light = 2131165689;

            // aapt resource value: 0x7f0701fa
            public const int ic_mr_button_connected_12_dark = 2131165690;

            // aapt resource value: 0x7f0701fb
            public const int ic_mr_button_connected_12_light = 2131165691;

            // aapt resource value: 0x7f0701fc
            public const int ic_mr_button_connected_13_dark = 2131165692;

            // aapt resource value: 0x7f0701fd
            public const int ic_mr_button_connected_13_light = 2131165693;

            // aapt resource value: 0x7f0701fe
            public const int ic_mr_button_connected_14_dark = 2131165694;

            // aapt resource value: 0x7f0701ff
            public const int ic_mr_button_connected_14_light = 2131165695;

            // aapt resource value: 0x7f070200
            public const int ic_mr_button_connected_15_dark = 2131165696;

            // aapt resource value: 0x7f070201
            public const int ic_mr_button_connected_15_light = 2131165697;

            // aapt resource value: 0x7f070202
            public const int ic_mr_button_connected_16_dark = 2131165698;

            // aapt resource value: 0x7f070203
            public const int ic_mr_button_connected_16_light = 2131165699;

            // aapt resource value: 0x7f070204
            public const int ic_mr_button_connected_17_dark = 2131165700;

            // aapt resource value: 0x7f070205
            public const int ic_mr_button_connected_17_light = 2131165701;

            // aapt resource value: 0x7f070206
            public const int ic_mr_button_connected_18_dark = 2131165702;

            // aapt resource value: 0x7f070207
            public const int ic_mr_button_connected_18_light = 2131165703;

            // aapt resource value: 0x7f070208
            public const int ic_mr_button_connected_19_dark = 2131165704;

            // aapt resource value: 0x7f070209
            public const int ic_mr_button_connected_19_light = 2131165705;

            // aapt resource value: 0x7f07020a
            public const int ic_mr_button_connected_20_dark = 2131165706;

            // aapt resource value: 0x7f07020b
            public const int ic_mr_button_connected_20_light = 2131165707;

            // aapt resource value: 0x7f07020c
            public const int ic_mr_button_connected_21_dark = 2131165708;

            // aapt resource value: 0x7f07020d
            public const int ic_mr_button_connected_21_light = 2131165709;

            // aapt resource value: 0x7f07020e
            public const int ic_mr_button_connected_22_dark = 2131165710;

            // aapt resource value: 0x7f07020f
            public const int ic_mr_button_connected_22_light = 2131165711;

            // aapt resource value: 0x7f070210
            public const int ic_mr_button_connected_23_dark = 2131165712;

            // aapt resource value: 0x7f070211
            public const int ic_mr_button_connected_23_light = 2131165713;

            // aapt resource value: 0x7f070212
            public const int ic_mr_button_connected_24_dark = 2131165714;

            // aapt resource value: 0x7f070213
            public const int ic_mr_button_connected_24_light = 2131165715;

            // aapt resource value: 0x7f070214
            public const int ic_mr_button_connected_25_dark = 2131165716;

            // aapt resource value: 0x7f070215
            public const int ic_mr_button_connected_25_light = 2131165717;

            // aapt resource value: 0x7f070216
            public const int ic_mr_button_connected_26_dark = 2131165718;

            // aapt resource value: 0x7f070217
            public const int ic_mr_button_connected_26_light = 2131165719;

            // aapt resource value: 0x7f070218
            public const int ic_mr_button_connected_27_dark = 2131165720;

            // aapt resource value: 0x7f070219
            public const int ic_mr_button_connected_27_light = 2131165721;

            // aapt resource value: 0x7f07021a
            public const int ic_mr_button_connected_28_dark = 2131165722;

            // aapt resource value: 0x7f07021b
            public const int ic_mr_button_connected_28_light = 2131165723;

            // aapt resource value: 0x7f07021c
            public const int ic_mr_button_connected_29_dark = 2131165724;

            // aapt resource value: 0x7f07021d
            public const int ic_mr_button_connected_29_light = 2131165725;

            // aapt resource value: 0x7f07021e
            public const int ic_mr_button_connected_30_dark = 2131165726;

            // aapt resource value: 0x7f07021f
            public const int ic_mr_button_connected_30_light = 2131165727;

            // aapt resource value: 0x7f070220
            public const int ic_mr_button_connecting_00_dark = 2131165728;

            // aapt resource value: 0x7f070221
            public const int ic_mr_button_connecting_00_light = 2131165729;

            // aapt resource value: 0x7f070222
            public const int ic_mr_button_connecting_01_dark = 2131165730;

            // aapt resource value: 0x7f070223
            public const int ic_mr_button_connecting_01_light = 2131165731;

            // aapt resource value: 0x7f070224
            public const int ic_mr_button_connecting_02_dark = 2131165732;

            // aapt resource value: 0x7f070225
            public const int ic_mr_button_connecting_02_light = 2131165733;

            // aapt resource value: 0x7f070226
            public const int ic_mr_button_connecting_03_dark = 2131165734;

            // aapt resource value: 0x7f070227
            public const int ic_mr_button_connecting_03_light = 2131165735;

            // aapt resource value: 0x7f070228
            public const int ic_mr_button_connecting_04_dark = 2131165736;

            // aapt resource value: 0x7f070229
            public const int ic_mr_button_connecting_04_light = 2131165737;

            // aapt resource value: 0x7f07022a
            public const int ic_mr_button_connecting_05_dark = 2131165738;

            // aapt resource value: 0x7f07022b
            public const int ic_mr_button_connecting_05_light = 2131165739;

            // aapt resource value: 0x7f07022c
            public const int ic_mr_button_connecting_06_dark = 2131165740;

            // aapt resource value: 0x7f07022d
            public const int ic_mr_button_connecting_06_light = 2131165741;

            // aapt resource value: 0x7f07022e
            public const int ic_mr_button_connecting_07_dark = 2131165742;

            // aapt resource value: 0x7f07022f
            public const int ic_mr_button_connecting_07_light = 2131165743;

            // aapt resource value: 0x7f070230
            public const int ic_mr_button_connecting_08_dark = 2131165744;

            // aapt resource value: 0x7f070231
            public const int ic_mr_button_connecting_08_light = 2131165745;

            // aapt resource value: 0x7f070232
            public const int ic_mr_button_connecting_09_dark = 2131165746;

            // aapt resource value: 0x7f070233
            public const int ic_mr_button_connecting_09_light = 2131165747;

            // aapt resource value: 0x7f070234
            public const int ic_mr_button_connecting_10_dark = 2131165748;

            // aapt resource value: 0x7f070235
            public const int ic_mr_button_connecting_10_light = 2131165749;

            // aapt resource value: 0x7f070236
            public const int ic_mr_button_connecting_11_dark = 2131165750;

            // aapt resource value: 0x7f070237
            public const int ic_mr_button_connecting_11_light = 2131165751;

            // aapt resource value: 0x7f070238
            public const int ic_mr_button_connecting_12_dark = 2131165752;

            // aapt resource value: 0x7f070239
            public const int ic_mr_button_connecting_12_light = 2131165753;

            // aapt resource value: 0x7f07023a
            public const int ic_mr_button_connecting_13_dark = 2131165754;

            // aapt resource value: 0x7f07023b
            public const int ic_mr_button_connecting_13_light = 2131165755;

            // aapt resource value: 0x7f07023c
            public const int ic_mr_button_connecting_14_dark = 2131165756;

            // aapt resource value: 0x7f07023d
            public const int ic_mr_button_connecting_14_light = 2131165757;

            // aapt resource value: 0x7f07023e
            public const int ic_mr_button_connecting_15_dark = 2131165758;

            // aapt resource value: 0x7f07023f
            public const int ic_mr_button_connecting_15_light = 2131165759;

            // aapt resource value: 0x7f070240
            public const int ic_mr_button_connecting_16_dark = 2131165760;

            // aapt resource value: 0x7f070241
            public const int ic_mr_button_connecting_16_light = 2131165761;

            // aapt resource value: 0x7f070242
            public const int ic_mr_button_connecting_17_dark = 2131165762;

            // aapt resource value: 0x7f070243
            public const int ic_mr_button_connecting_17_light = 2131165763;

            // aapt resource value: 0x7f070244
            public const int ic_mr_button_connecting_18_dark = 2131165764;

            // aapt resource value: 0x7f070245
            public const int ic_mr_button_connecting_18_light = 2131165765;

            // aapt resource value: 0x7f070246
            public const int ic_mr_button_connecting_19_dark = 2131165766;

            // aapt resource value: 0x7f070247
            public const int ic_mr_button_connecting_19_light = 2131165767;

            // aapt resource value: 0x7f070248
            public const int ic_mr_button_connecting_20_dark = 2131165768;

            // aapt resource value: 0x7f070249
            public const int ic_mr_button_connecting_20_light = 2131165769;

            // aapt resource value: 0x7f07024a
            public const int ic_mr_button_connecting_21_dark = 2131165770;

            // aapt resource value: 0x7f07024b
            public const int ic_mr_button_connecting_21_light = 2131165771;

            // aapt resource value: 0x7f07024c
            public const int ic_mr_button_connecting_22_dark = 2131165772;

            // aapt resource value: 0x7f07024d
            public const int ic_mr_button_connecting_22_light = 2131165773;

            // aapt resource value: 0x7f07024e
            public const int ic_mr_button_connecting_23_dark = 2131165774;

            // aapt resource value: 0x7f07024f
            public const int ic_mr_button_connecting_23_light = 2131165775;

            // aapt resource value: 0x7f070250
            public const int ic_mr_button_connecting_24_dark = 2131165776;

            // aapt resource value: 0x7f070251
            public const int ic_mr_button_connecting_24_light = 2131165777;

            // aapt resource value: 0x7f070252
            public const int ic_mr_button_connecting_25_dark = 2131165778;

            // aapt resource value: 0x7f070253
            public const int ic_mr_button_connecting_25_light = 2131165779;

            // aapt resource value: 0x7f070254
            public const int ic_mr_button_connecting_26_dark = 2131165780;

            // aapt resource value: 0x7f070255
            public const int ic_mr_button_connecting_26_light = 2131165781;

            // aapt resource value: 0x7f070256
            public const int ic_mr_button_connecting_27_dark = 2131165782;

            // aapt resource value: 0x7f070257
            public const int ic_mr_button_connecting_27_light = 2131165783;

            // aapt resource value: 0x7f070258
            public const int ic_mr_button_connecting_28_dark = 2131165784;

            // aapt resource value: 0x7f070259
            public const int ic_mr_button_connecting_28_light = 2131165785;

            // aapt resource value: 0x7f07025a
            public const int ic_mr_button_connecting_29_dark = 2131165786;

            // aapt resource value: 0x7f07025b
            public const int ic_mr_button_connecting_29_light = 2131165787;

            // aapt resource value: 0x7f07025c
            public const int ic_mr_button_connecting_30_dark = 2131165788;

            // aapt resource value: 0x7f07025d
            public const int ic_mr_button_connecting_30_light = 2131165789;

            // aapt resource value: 0x7f07025e
            public const int ic_mr_button_disabled_dark = 2131165790;

            // aapt resource value: 0x7f07025f
            public const int ic_mr_button_disabled_light = 2131165791;

            // aapt resource value: 0x7f070260
            public const int ic_mr_button_disconnected_dark = 2131165792;

            // aapt resource value: 0x7f070261
            public const int ic_mr_button_disconnected_light = 2131165793;

            // aapt resource value: 0x7f070262
            public const int ic_mr_button_grey = 2131165794;

            // aapt resource value: 0x7f070263
            public const int ic_mtrl_checked_circle = 2131165795;

            // aapt resource value: 0x7f070264
            public const int ic_mtrl_chip_checked_black = 2131165796;

            // aapt resource value: 0x7f070265
            public const int ic_mtrl_chip_checked_circle = 2131165797;

            // aapt resource value: 0x7f070266
            public const int ic_mtrl_chip_close_circle = 2131165798;

            // aapt resource value: 0x7f070267
            public const int ic_unchecked_checkbox = 2131165799;

            // aapt resource value: 0x7f070268
            public const int ic_vol_mute = 2131165800;

            // aapt resource value: 0x7f070269
            public const int ic_vol_type_speaker_dark = 2131165801;

            // aapt resource value: 0x7f07026a
            public const int ic_vol_type_speaker_group_dark = 2131165802;

            // aapt resource value: 0x7f07026b
            public const int ic_vol_type_speaker_group_light = 2131165803;

            // aapt resource value: 0x7f07026c
            public const int ic_vol_type_speaker_light = 2131165804;

            // aapt resource value: 0x7f07026d
            public const int ic_vol_type_tv_dark = 2131165805;

            // aapt resource value: 0x7f07026e
            public const int ic_vol_type_tv_light = 2131165806;

            // aapt resource value: 0x7f07026f
            public const int ic_vol_unmute = 2131165807;

            // aapt resource value: 0x7f070270
            public const int icon = 2131165808;

            // aapt resource value: 0x7f070271
            public const int icon_background = 2131165809;

            // aapt resource value: 0x7f070272
            public const int leader = 2131165810;

            // aapt resource value: 0x7f070273
            public const int LeaveTypes = 2131165811;

            // aapt resource value: 0x7f070274
            public const int LeaveTypes_c = 2131165812;

            // aapt resource value: 0x7f070275
            public const int loading = 2131165813;

            // aapt resource value: 0x7f070276
            public const int Locations_c = 2131165814;

            // aapt resource value: 0x7f070277
            public const int LocationType_c = 2131165815;

            // aapt resource value: 0x7f070278
            public const int logo_login = 2131165816;

            // aapt resource value: 0x7f070279
            public const int logo_ta = 2131165817;

            // aapt resource value: 0x7f07027a
            public const int mail_white = 2131165818;

            // aapt resource value: 0x7f07027b
            public const int ManageLocations_c = 2131165819;

            // aapt resource value: 0x7f07027c
            public const int material_cursor_drawable = 2131165820;

            // aapt resource value: 0x7f07027d
            public const int material_ic_calendar_black_24dp = 2131165821;

            // aapt resource value: 0x7f07027e
            public const int material_ic_clear_black_24dp = 2131165822;

            // aapt resource value: 0x7f07027f
            public const int material_ic_edit_black_24dp = 2131165823;

            // aapt resource value: 0x7f070280
            public const int material_ic_keyboard_arrow_left_black_24dp = 2131165824;

            // aapt resource value: 0x7f070281
            public const int material_ic_keyboard_arrow_next_black_24dp = 2131165825;

            // aapt resource value: 0x7f070282
            public const int material_ic_keyboard_arrow_previous_black_24dp = 2131165826;

            // aapt resource value: 0x7f070283
            public const int material_ic_keyboard_arrow_right_black_24dp = 2131165827;

            // aapt resource value: 0x7f070284
            public const int material_ic_menu_arrow_down_black_24dp = 2131165828;

            // aapt resource value: 0x7f070285
            public const int material_ic_menu_arrow_up_black_24dp = 2131165829;

            // aapt resource value: 0x7f070286
            public const int megaphone = 2131165830;

            // aapt resource value: 0x7f070287
            public const int menu_dropdown_panel_holo_dark = 2131165831;

            // aapt resource value: 0x7f070288
            public const int menu_dropdown_panel_holo_light = 2131165832;

            // aapt resource value: 0x7f070289
            public const int meter = 2131165833;

            // aapt resource value: 0x7f07028a
            public const int mr_button_connected_dark = 2131165834;

            // aapt resource value: 0x7f07028b
            public const int mr_button_connected_light = 2131165835;

            // aapt resource value: 0x7f07028c
            public const int mr_button_connecting_dark = 2131165836;

            // aapt resource value: 0x7f07028d
            public const int mr_button_connecting_light = 2131165837;

            // aapt resource value: 0x7f07028e
            public const int mr_button_dark = 2131165838;

            // aapt resource value: 0x7f07028f
            public const int mr_button_dark_static = 2131165839;

            // aapt resource value: 0x7f070290
            public const int mr_button_light = 2131165840;

            // aapt resource value: 0x7f070291
            public const int mr_button_light_static = 2131165841;

            // aapt resource value: 0x7f070292
            public const int mr_cast_checkbox = 2131165842;

            // aapt resource value: 0x7f070293
            public const int mr_cast_group_seekbar_track = 2131165843;

            // aapt resource value: 0x7f070294
            public const int mr_cast_mute_button = 2131165844;

            // aapt resource value: 0x7f070295
            public const int mr_cast_route_seekbar_track = 2131165845;

            // aapt resource value: 0x7f070296
            public const int mr_cast_stop = 2131165846;

            // aapt resource value: 0x7f070297
            public const int mr_cast_thumb = 2131165847;

            // aapt resource value: 0x7f070298
            public const int mr_dialog_close_dark = 2131165848;

            // aapt resource value: 0x7f070299
            public const int mr_dialog_close_light = 2131165849;

            // aapt resource value: 0x7f07029a
            public const int mr_dialog_material_background_dark = 2131165850;

            // aapt resource value: 0x7f07029b
            public const int mr_dialog_material_background_light = 2131165851;

            // aapt resource value: 0x7f07029c
            public const int mr_group_collapse = 2131165852;

            // aapt resource value: 0x7f07029d
            public const int mr_group_expand = 2131165853;

            // aapt resource value: 0x7f07029e
            public const int mr_media_pause_dark = 2131165854;

            // aapt resource value: 0x7f07029f
            public const int mr_media_pause_light = 2131165855;

            // aapt resource value: 0x7f0702a0
            public const int mr_media_play_dark = 2131165856;

            // aapt resource value: 0x7f0702a1
            public const int mr_media_play_light = 2131165857;

            // aapt resource value: 0x7f0702a2
            public const int mr_media_stop_dark = 2131165858;

            // aapt resource value: 0x7f0702a3
            public const int mr_media_stop_light = 2131165859;

            // aapt resource value: 0x7f0702a4
            public const int mr_vol_type_audiotrack_dark = 2131165860;

            // aapt resource value: 0x7f0702a5
            public const int mr_vol_type_audiotrack_light = 2131165861;

            // aapt resource value: 0x7f0702a6
            public const int mtrl_dialog_background = 2131165862;

            // aapt resource value: 0x7f0702a7
            public const int mtrl_dropdown_arrow = 2131165863;

            // aapt resource value: 0x7f0702a8
            public const int mtrl_ic_arrow_drop_down = 2131165864;

            // aapt resource value: 0x7f0702a9
            public const int mtrl_ic_arrow_drop_up = 2131165865;

            // aapt resource value: 0x7f0702aa
            public const int mtrl_ic_cancel = 2131165866;

            // aapt resource value: 0x7f0702ab
            public const int mtrl_ic_error = 2131165867;

            // aapt resource value: 0x7f0702ac
            public const int mtrl_navigation_bar_item_background = 2131165868;

            // aapt resource value: 0x7f0702ad
            public const int mtrl_popupmenu_background = 2131165869;

            // aapt resource value: 0x7f0702ae
            public const int mtrl_popupmenu_background_dark = 2131165870;

            // aapt resource value: 0x7f0702af
            public const int mtrl_tabs_default_indicator = 2131165871;

            // aapt resource value: 0x7f0702b0
            public const int my_minozo_logo = 2131165872;

            // aapt resource value: 0x7f0702b1
            public const int my_minozo_splash = 2131165873;

            // aapt resource value: 0x7f0702b2
            public const int navigation_empty_icon = 2131165874;

            // aapt resource value: 0x7f0702b4
            public const int noti_icon = 2131165876;

            // aapt resource value: 0x7f0702b3
            public const int Next = 2131165875;

            // aapt resource value: 0x7f0702b5
            public const int notification_action_background = 2131165877;

            // aapt resource value: 0x7f0702b6
            public const int notification_bg = 2131165878;

            // aapt resource value: 0x7f0702b7
            public const int notification_bg_low = 2131165879;

            // aapt resource value: 0x7f0702b8
            public const int notification_bg_low_normal = 2131165880;

            // aapt resource value: 0x7f0702b9
            public const int notification_bg_low_pressed = 2131165881;

            // aapt resource value: 0x7f0702ba
            public const int notification_bg_normal = 2131165882;

            // aapt resource value: 0x7f0702bb
            public const int notification_bg_normal_pressed = 2131165883;

            // aapt resource value: 0x7f0702bc
            public const int notification_icon_background = 2131165884;

            // aapt resource value: 0x7f0702bd
            public const int notification_template_icon_bg = 2131165885;

            // aapt resource value: 0x7f0702be
            public const int notification_template_icon_low_bg = 2131165886;

            // aapt resource value: 0x7f0702bf
            public const int notification_tile_bg = 2131165887;

            // aapt resource value: 0x7f0702c0
            public const int notify_panel_notification_icon_bg = 2131165888;

            // aapt resource value: 0x7f0702c1
            public const int Organization = 2131165889;

            // aapt resource value: 0x7f0702c2
            public const int Organization_c = 2131165890;

            // aapt resource value: 0x7f0702c3
            public const int OrgHolidays = 2131165891;

            // aapt resource value: 0x7f0702c4
            public const int PB7 = 2131165892;

            // aapt resource value: 0x7f0702c5
            public const int PB7_th = 2131165893;

            // aapt resource value: 0x7f0702c6
            public const int placeholder = 2131165894;

            // aapt resource value: 0x7f0702c7
            public const int popup_background_material = 2131165895;

            // aapt resource value: 0x7f0702c8
            public const int popup_background_mtrl_mult = 2131165896;

            // aapt resource value: 0x7f0702c9
            public const int preference_list_divider_material = 2131165897;

            // aapt resource value: 0x7f0702ca
            public const int Prev = 2131165898;

            // aapt resource value: 0x7f0702cb
            public const int profile_generic = 2131165899;

            // aapt resource value: 0x7f0702cc
            public const int project = 2131165900;

            // aapt resource value: 0x7f0702cd
            public const int Projects = 2131165901;

            // aapt resource value: 0x7f0702ce
            public const int Projects_c = 2131165902;

            // aapt resource value: 0x7f0702cf
            public const int Quota_c = 2131165903;

            // aapt resource value: 0x7f0702d0
            public const int RoleMembers = 2131165904;

            // aapt resource value: 0x7f0702d1
            public const int RoleMembers_c = 2131165905;

            // aapt resource value: 0x7f0702d2
            public const int route = 2131165906;

            // aapt resource value: 0x7f0702d4
            public const int Setting_c = 2131165908;

            // aapt resource value: 0x7f0702d3
            public const int schedule = 2131165907;

            // aapt resource value: 0x7f0702d5
            public const int settings = 2131165909;

            // aapt resource value: 0x7f0702d6
            public const int shadow = 2131165910;

            // aapt resource value: 0x7f0702d7
            public const int Shifts = 2131165911;

            // aapt resource value: 0x7f0702d8
            public const int Shifts_c = 2131165912;

            // aapt resource value: 0x7f0702da
            public const int spinner_dropdown_background_down = 2131165914;

            // aapt resource value: 0x7f0702db
            public const int spinner_dropdown_background_up = 2131165915;

            // aapt resource value: 0x7f0702dc
            public const int splash_screen = 2131165916;

            // aapt resource value: 0x7f0702dd
            public const int splashscreen = 2131165917;

            // aapt resource value: 0x7f0702d9
            public const int speed = 2131165913;
            
            // aapt resource value: 0x7f0702de
            public const int tab_about = 2131165918;
            
            // aapt resource value: 0x7f0702df
            public const int tab_feed = 2131165919;
            
            // aapt resource value: 0x7f0702e0
            public const int test_custom_background = 2131165920;
            
            // aapt resource value: 0x7f0702e1
            public const int test_level_drawable = 2131165921;
            
            // aapt resource value: 0x7f0702e2
            public const int time_and_date = 2131165922;
            
            // aapt resource value: 0x7f0702e3
            public const int Time_Entry_BG = 2131165923;
            
            // aapt resource value: 0x7f0702e4
            public const int tooltip_frame_dark = 2131165924;
            
            // aapt resource value: 0x7f0702e5
            public const int tooltip_frame_light = 2131165925;
            
            // aapt resource value: 0x7f0702e6
            public const int travel = 2131165926;
            
            // aapt resource value: 0x7f0702e7
            public const int Up = 2131165927;

            // aapt resource value: 0x7f0702e8
            public const int user_profile = 2131165928;

            // aapt resource value: 0x7f0702e9
            public const int users_ios = 2131165929;

            // aapt resource value: 0x7f0702ea
            public const int Wifi = 2131165930;

            // aapt resource value: 0x7f0702eb
            public const int worker = 2131165931;

            // aapt resource value: 0x7f0702ec
            public const int xamarin_logo = 2131165932;

        }
    }
}
#pragma warning restore 1591
