-- PostgreSQL schema standing in for the hospital's Oracle database: each table and column that the
-- component's SQL names, in plain types. Connect with the search path public, pg_catalog so that the
-- two Oracle functions below come before PostgreSQL's own.

-- Oracle's to_date keeps the time; PostgreSQL's own drops it.
CREATE FUNCTION public.to_date(text, text) RETURNS timestamp
  AS $$ SELECT pg_catalog.to_timestamp($1, $2)::timestamp $$ LANGUAGE sql IMMUTABLE;
CREATE FUNCTION public.to_number(text) RETURNS numeric
  AS $$ SELECT $1::numeric $$ LANGUAGE sql IMMUTABLE;

CREATE TABLE emr_catalog_dict (catalog_code varchar, catalog_name varchar, catalog_type varchar,
  imageindex int, selectedimageindex int, one_file_flag int, user_type varchar, module_type varchar,
  module_name varchar, arguments varchar);
CREATE TABLE emr_catalog_by_module (application varchar, parent_code varchar, catalog_code varchar,
  show_order int, writable_flag int);
CREATE TABLE mr_file_index (patient_id varchar, visit_id int, file_no int, file_name varchar, topic varchar,
  creator_name varchar, creator_id varchar, dept_code varchar, create_date_time timestamp,
  last_modify_date_time timestamp, mr_class varchar, print_flag int, mr_code varchar, file_flag varchar,
  parent_name varchar, parent_id varchar, parent_modify_date_time timestamp, supper_name varchar,
  supper_id varchar, supeer_modify_date_time timestamp, houseman varchar, on_duty_flag int,
  caption_date_time timestamp, file_edit_apply_priority int, file_edit_apply_time_limit timestamp);
CREATE TABLE mr_templet_index (templet_id int, templet_file_name varchar, access_path varchar, topic varchar,
  dept_code varchar, creator_id varchar, create_date_time timestamp, last_modify_date_time timestamp,
  permission varchar, mr_class varchar, mr_code varchar, mr_name varchar, monitor_code varchar,
  mr_attr varchar, content_code varchar, visibled int, new_page_flag int, need_change_topic_flag int,
  write_times int, file_flag int);
CREATE TABLE emr_recorder_master (patient_id varchar, visit_id int, record_datetime timestamp,
  record_title varchar, file_name varchar, user_name varchar, dept_code varchar, dept_name varchar,
  user_id varchar, computer_name varchar);
CREATE TABLE pat_master_index (patient_id varchar, inp_no varchar, birth_place varchar, nation varchar,
  date_of_birth timestamp, phone_number_home varchar);
CREATE TABLE pat_visit (patient_id varchar, visit_id int, mr_doctor_part_status int, mr_nurse_part_status int,
  marital_status varchar, occupation varchar, admission_date_time timestamp, mailing_address varchar,
  charge_type varchar, service_agency varchar, pat_adm_condition varchar, admission_cause varchar,
  identity varchar, dept_discharge_from varchar, dept_admission_to varchar, bed_label varchar,
  ward_date_time timestamp);
CREATE TABLE pats_in_hospital (patient_id varchar, visit_id int, ward_code varchar, dept_code varchar,
  diagnosis varchar, bed_no int, adm_ward_date_time timestamp);
CREATE TABLE hospital_config (isqc int);
CREATE TABLE cure_standard_repository (item_id int, parent_id int, serial_no varchar, item_name varchar, son_node int);
CREATE TABLE dis_diag_repository (item_id int, parent_id int, serial_no varchar, item_name varchar, son_node int);
CREATE TABLE drug_repository (item_id int, parent_id int, serial_no varchar, item_name varchar, son_node int,
  eng_name varchar, drug_code varchar);
CREATE TABLE criterion_repository (item_id int, parent_id int, serial_no varchar, item_name varchar, son_node int);
CREATE TABLE mr_file_open (patient_id varchar, visit_id int, file_name varchar, oper_type int, user_id varchar,
  user_name varchar, dept_name varchar, computer varchar);
CREATE TABLE sexual_character_dict (sexual_name varchar, sexual_character varchar);
CREATE TABLE mr_item_index (mr_class varchar, mr_code varchar, mr_name varchar, input_code varchar,
  templet_file_name varchar, access_path varchar, monitor_code varchar, mr_attr varchar, dept_code varchar,
  creator_id varchar, create_date_time timestamp, last_modify_date_time timestamp, content_code varchar,
  permission varchar, visibled int);
CREATE TABLE mr_item_tree (mr_class varchar, mr_code varchar, mr_name varchar, dept_code varchar);
CREATE TABLE emr_button_vs_table (buttonname varchar, tablename varchar);
CREATE TABLE emr_dept_repository (id varchar, label varchar, handle int, parenthandle int, info varchar);
CREATE TABLE emr_dept_repository_class (id varchar, classname varchar);
CREATE TABLE emr_pat_diagnosis_type (serial_no int, pat_diagnosis_type_code varchar,
  pat_diagnosis_type_name varchar, pat_diagnosis_type_class varchar);
CREATE TABLE pat_diagnosis (patient_id varchar, visit_id int, diagnosis_type varchar, diagnosis_type_name varchar,
  diagnosis_no int, diagnosis_sub_no int, diagnosis_desc varchar, confirmed_indicator int,
  diagnosis_date timestamp, diagnosis_code varchar, diagnostician_id varchar, houseman varchar,
  modifier_id varchar, last_modify_date timestamp, super_id varchar, super_sign_date timestamp,
  diagnosis_class varchar, flag varchar);
CREATE TABLE spec_symbol_dict (symbol varchar);
CREATE TABLE emr_sketch_dict (sketch_name varchar, templet_file_name varchar, access_path varchar, dept_code varchar);
CREATE TABLE emr_pad_input_dict (mr_code varchar, mr_name varchar, mr_attr varchar, templet_file_name varchar,
  access_path varchar);
CREATE TABLE emr_templet_register_item_dict (item_name varchar, item_example varchar, item_type varchar);
CREATE TABLE emr_replace_dict (dept_code varchar, findtext varchar, layerno int, findtype int, frombegin int,
  targettext varchar, sort int, source varchar, target varchar);
CREATE TABLE mr_on_line (patient_id varchar, visit_id int, dept_code varchar, request_doctor_id varchar,
  parent_doctor_id varchar, super_doctor_id varchar);
CREATE TABLE vital_signs_rec (patient_id varchar, visit_id int, recording_date timestamp, time_point timestamp,
  vital_signs varchar, vital_signs_values_c varchar, units varchar);
CREATE TABLE emr_structure_analyse_dict (element varchar, content varchar);
CREATE TABLE emr_check_xml_node_content (mr_class varchar, xml_node varchar, content varchar);
CREATE TABLE emr_consult_master (patient_id varchar, visit_id int, consult_status int, consult_invite_time timestamp);
CREATE TABLE emr_consult_detail (patient_id varchar, visit_id int, dept_code varchar, file_no int,
  consult_status int, consult_invite_time timestamp);
CREATE TABLE emr_dict_detail (class_code varchar, dict_code varchar, dict_name varchar);
CREATE TABLE dept_dict (dept_code varchar, dept_name varchar);
-- read by the session's functions, the dialogs and the sync buttons
CREATE TABLE staff_dict (db_user varchar, user_name varchar, dept_code varchar, authority int);
CREATE TABLE bed_rec (ward_code varchar, bed_no int, bed_label varchar);
CREATE TABLE emr_dict (class_code varchar, dict_code varchar, dict_name varchar);
CREATE TABLE outp_presc (patient_id varchar, visit_id int, item_no int, drug_name varchar, drug_spec varchar,
  administration varchar);
